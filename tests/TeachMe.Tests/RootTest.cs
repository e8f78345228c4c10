using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TeachMe.Application;

namespace TeachMe.Tests
{
    /// <summary>
    /// A test on a Root whose settings live in a folder of its own (XDG_CONFIG_HOME).
    /// </summary>
    public abstract class RootTest : IDisposable
    {
        protected readonly string _dir = Path.Combine(Path.GetTempPath(), "teachme-test-" + Guid.NewGuid().ToString("N"));
        protected readonly Root _root;

        protected RootTest()
        {
            Directory.CreateDirectory(_dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _dir);
            _root = new Root();
            _root.SetNotifyIcon(new NotifyIcon());
        }

        public void Dispose()
        {
            _root.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Clicks the form's button of that name and lets the form handle it.
        /// </summary>
        protected static void Click(Form form, string name)
        {
            Utilities.GetControls<Button>(form).Single(x => x.Name == name).PerformClick();
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Runs the message loop until done says so or the time is up.
        /// </summary>
        protected static void Pump(Func<bool> done, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}

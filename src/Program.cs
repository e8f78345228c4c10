/*
 * Starts the tray application as a single instance, using both a managed named mutex and a native
 * one, and shows a notice if another copy holds either. It then sets up log4net, WinForms styles
 * and handlers for unhandled exceptions, and creates Root. After first-run prompts it installs the
 * tray icon and a message filter that sends hotkey messages to Root. The message loop runs with no
 * main form until something calls Application.Exit, and then Root and the icon are disposed.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using log4net.Config;
using TeachMe.Application.Enums;
using TeachMe.Application.Events;
using TeachMe.Application.Win32;

namespace TeachMe.Application
{
    static class Program
    {
        /// <summary>
        /// Registered before the message loop starts. Messages with id 786 are consumed, and true
        /// stops further dispatch; all other messages pass through.
        /// </summary>
        public class MessageFilter : IMessageFilter
        {
            private readonly Root _root;

			public MessageFilter(Root root)
            {
                _root = root;
            }

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == 786)
                {
                    // WParam is cut to its low 16 bits, so 0x10005 becomes hotkey id 5.
                    _root.HandleHotkey((ushort)(int)m.WParam);
                    return true;
                }
                return false;
            }
        }

        [STAThread]
        static void Main()
        {            
            bool createdNew;            
            // The mutex is requested already owned. createdNew comes back false when another
            // process created the name first.
            using (var mt = new Mutex(true, "996cf813-a25b-4b07-b30b-d7a1d3fe696f", out createdNew))
            {
                // Mono keeps a named mutex within its process, so the host is asked for one as well.
                createdNew &= NativeMethods.CreateMutex(IntPtr.Zero, true, "TeachMe-996cf813-a25b-4b07-b30b-d7a1d3fe696f") != IntPtr.Zero
                              && Marshal.GetLastWin32Error() != Constants.ERROR_ALREADY_EXISTS;
                // Both the managed and the native check must succeed; otherwise only the
                // already-running message is shown.
                if (createdNew)
                {
                    XmlConfigurator.Configure();

                    System.Windows.Forms.Application.EnableVisualStyles();
                    System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
                    // Both handlers are attached before Root is built, so failures from then on
                    // are logged.
                    System.Windows.Forms.Application.ThreadException += OnApplicationThreadException;
                    AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;

                    using (var root = new Root())
                    {
                        // Id is read inside an Edit scope because its getter may create a new GUID
                        // on first access, which changes the settings.
                        using (root.UserSettings.Edit())
                        {
                            Logging.Info(typeof(Program), "Instance id: {0}", root.UserSettings.Id.Value);
                        }

                        // On first run, answering No turns off checks for new versions.
                        if (root.JustInstalled)
                        {
                            if(MessageBox.Show(Properties.Resources.CheckForUpdatesQuestion, Properties.Resources.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                            {
                                using (root.UserSettings.Edit())
                                {
                                    root.UserSettings.NewVersionCheckInterval.Value = Interval.Never;
                                }
                            }
                        }

                        // The icon is disposed after Run returns, which removes it from the tray
                        // on exit.
                        using (var ni = InitializeNotifyIcon(root))
                        {
                            root.SetNotifyIcon(ni);

                            if (root.JustInstalled)
                            {
                                root.ShowBaloon(Properties.Resources.MessageBoxCaption, Properties.Resources.JustInstalledText);
                                root.AddDefaultDictionaries();
                            }

                            System.Windows.Forms.Application.AddMessageFilter(new MessageFilter(root));
                            // Captured on the UI thread before the loop starts so Root can post
                            // work back to it.
                            root.SyncContext = SynchronizationContext.Current;
                            // Runs without a form, so the loop ends only when Application.Exit is
                            // called.
                            System.Windows.Forms.Application.Run();
                        }
                    }

                    Logging.Debug(typeof(Program), "Exiting.");
                }
                else
                {
                    MessageBox.Show(Properties.Resources.AlreadyRunning, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // Keeps the mutex reachable until the end of Main, so the name stays taken for the
                // whole run.
                GC.KeepAlive(mt);
            }
        }

        private static void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logging.Error(typeof(Program), (Exception)e.ExceptionObject, "Domain exception has been thrown.");
        }

        /// <summary>
        /// If even the error dialog cannot be shown, the application exits instead of carrying on.
        /// </summary>
        private static void OnApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logging.Error(typeof (Program), e.Exception, "Thread exception has been thrown.");
            try
            {
                MessageBox.Show(Properties.Resources.ThreadExceptionThrown, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch
            {
                Logging.Error(typeof(Program), "Fatal error - error dialog could not be shown.");
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// Wires tray interaction to Root. A left click shows entries. A left double-click creates
        /// an entry when no forms are open and otherwise activates them.
        /// </summary>
        private static NotifyIcon InitializeNotifyIcon(Root root)
        {
            var notifyIcon = new NotifyIcon {Visible = true, Icon = Properties.Resources.AppIcon};
            notifyIcon.MouseClick += (obj, e) =>
                                     {
                                         if (e.Button == MouseButtons.Left)
                                         {
                                             root.DisplayManager.ShowEntries();
                                         }
                                     };
            notifyIcon.MouseDoubleClick += (obj, e) =>
                                           {
                                               if (e.Button == MouseButtons.Left)
                                               {
                                                   if (root.FormsManager.Count == 0)
                                                   {
                                                       root.CreateEntry();
                                                   }
                                                   else
                                                   {
                                                       root.FormsManager.ActivateForms();
                                                   }
                                               }
                                           };
            // The tooltip text is refreshed on every mouse move. The tray menu is built only when
            // none is attached.
            notifyIcon.MouseMove += (e, m) =>
                                    {
                                        notifyIcon.Text = root.GetNotifyIconText();
                                        if(notifyIcon.ContextMenuStrip == null)
                                        {
                                            notifyIcon.ContextMenuStrip = root.ContextMenusManager.Get(ContextMenuType.Tray);
                                        }
                                    };
            // Clearing the menu makes the next mouse move rebuild it in the newly chosen language.
            root.UserSettings.Language.Changed += (e, m) => notifyIcon.ContextMenuStrip = null;
            root.BallonRequested += (sender, eventArgs) =>
                                    {
                                        // Balloons requested by Root are shown with a 5000 ms
                                        // timeout.
                                        notifyIcon.ShowBalloonTip(5000, eventArgs.Title, eventArgs.Text, ToolTipIcon.Info);
                                    };
            return notifyIcon;
        }
    }
}

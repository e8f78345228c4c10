using System;
using System.Windows.Forms;

namespace TeachMe.Application.Win32
{
    /// <summary>
    /// Watches the mouse messages of the program's windows and, while enabled, hands each one to
    /// the message handler at ReceiverHandle with the cursor's screen X in WParam and Y in LParam.
    /// When the pointer leaves a window, a move at the pointer's position is handed on, so the
    /// receiver sees the pointer go.
    /// </summary>
    public class MouseHook : IMessageFilter, IDisposable
    {
        private static readonly MouseHook _instance = new MouseHook();
        private bool _started;
        private bool _seen;

        public static MouseHook Instance
        {
            get { return _instance; }
        }

        public bool Enabled { get; set; }

        public IntPtr ReceiverHandle { get; set; }

        /// <summary>
        /// With this set, Touch puts the hook back when it missed a move the cards' window saw.
        /// </summary>
        public bool RespawnHooks { get; set; }

        public void Start()
        {
            if (_started)
                return;
            System.Windows.Forms.Application.AddMessageFilter(this);
            _started = true;
        }

        /// <summary>
        /// Called on every mouse move over the cards' window.
        /// </summary>
        public void Touch()
        {
            if (_started && RespawnHooks && !_seen)
            {
                Logging.Debug(GetType(), "Mouse hook missed a move, respawning.");
                System.Windows.Forms.Application.RemoveMessageFilter(this);
                System.Windows.Forms.Application.AddMessageFilter(this);
            }
            _seen = false;
        }

        public bool PreFilterMessage(ref Message m)
        {
            var kind = (Messages)m.Msg;
            if (kind == Messages.WM_MOUSEMOVE)
                _seen = true;
            if (kind == Messages.WM_MOUSELEAVE)
                kind = Messages.WM_MOUSEMOVE;
            else if (kind < Messages.WM_MOUSEFIRST || kind > Messages.WM_MOUSELAST)
                return false;

            // A menu's own clicks are the menu's alone, so none over an open menu is handed on.
            if (Enabled && !(Control.FromHandle(m.HWnd) is ToolStripDropDown))
            {
                var handler = NativeWindow.FromHandle(ReceiverHandle) as MessageHandler;
                var position = Control.MousePosition;
                if (handler != null)
                    handler.Send(Message.Create(ReceiverHandle, (int)kind, (IntPtr)position.X, (IntPtr)position.Y));
            }
            return false;
        }

        public void Dispose()
        {
            System.Windows.Forms.Application.RemoveMessageFilter(this);
            _started = false;
        }
    }
}

using System;
using System.Windows.Forms;

namespace TeachMe.Application.Win32
{
    /// <summary>
    /// A window of its own whose messages, and those handed to it by Send, are raised as OnMessage.
    /// </summary>
    internal class MessageHandler : NativeWindow
    {
        public event EventHandler<MessageEventArgs> OnMessage;

        public MessageHandler()
        {
            CreateHandle(new CreateParams { Caption = string.Empty });
        }

        public void Send(Message message)
        {
            WndProc(ref message);
        }

        protected override void WndProc(ref Message m)
        {
            var handler = OnMessage;
            if (handler != null) handler(this, new MessageEventArgs { Message = m });
            base.WndProc(ref m);
        }
    }
}

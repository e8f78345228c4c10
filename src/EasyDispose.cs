using System;

namespace TeachMe.Application
{
    /// <summary>
    /// IDisposable base: Disposing runs once, on the first Dispose.
    /// </summary>
    public abstract class EasyDispose : IDisposable
    {
        private bool _disposed;

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            Disposing();
            GC.SuppressFinalize(this);
        }

        protected abstract void Disposing();
    }
}

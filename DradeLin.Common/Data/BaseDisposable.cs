using System;

namespace DradeLin.Common.Data
{
    /// <summary>
    /// Base of the objects that hold resources: Close and Dispose release them once.
    /// </summary>
    public abstract class BaseDisposable : IDisposable
    {
        private bool disposed;

        /// <summary>Releases the resources; the same as Dispose.</summary>
        public void Close()
        {
            Dispose();
        }

        /// <summary>Releases the resources; later calls do nothing.</summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            ManagedDispose();
        }

        /// <summary>Releases the managed resources.</summary>
        protected abstract void ManagedDispose();
    }
}

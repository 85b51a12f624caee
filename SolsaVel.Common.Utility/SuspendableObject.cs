using System;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// Hands out suspensions: while any SuspendableObject it gave is not yet disposed, the owner is
    /// suspended (it holds back its change notices). Suspensions nest.
    /// </summary>
    public class SuspendableObjectManager
    {
        private int _count;

        public bool IsSuspended => _count > 0;

        public SuspendableObject GetSuspendableObject()
        {
            _count++;
            return new SuspendableObject(this);
        }

        internal void Release()
        {
            if (_count > 0)
            {
                _count--;
            }
        }
    }

    /// <summary>
    /// One suspension of a SuspendableObjectManager; disposing it (once) ends it.
    /// </summary>
    public sealed class SuspendableObject : IDisposable
    {
        private SuspendableObjectManager _manager;

        internal SuspendableObject(SuspendableObjectManager manager)
        {
            _manager = manager;
        }

        public void Dispose()
        {
            _manager?.Release();
            _manager = null;
        }
    }
}

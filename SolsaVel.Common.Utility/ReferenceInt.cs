namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// A int shared by reference; observers hear each change.
    /// </summary>
    public class ReferenceInt : PropertyObservable
    {
        private int _Value;

        public ReferenceInt()
        {
        }

        public ReferenceInt(int value)
        {
            _Value = value;
        }

        public int Value
        {
            get { return _Value; }
            set
            {
                if (_Value == value)
                    return;
                _Value = value;
                OnPropertyChanged();
            }
        }

        private readonly object _lock = new object();

        /// <summary>
        /// Adds one to the value under a lock and returns the new value.
        /// </summary>
        public int SafeIncrement()
        {
            lock (_lock)
            {
                Value = Value + 1;
                return Value;
            }
        }
    }
}

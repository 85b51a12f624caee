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
    }
}

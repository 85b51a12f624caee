namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// A double shared by reference; observers hear each change.
    /// </summary>
    public class ReferenceDouble : PropertyObservable
    {
        private double _Value;

        public ReferenceDouble()
        {
        }

        public ReferenceDouble(double value)
        {
            _Value = value;
        }

        public double Value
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

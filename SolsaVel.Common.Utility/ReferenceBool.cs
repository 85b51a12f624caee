namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// A bool shared by reference (a cancel flag, a display switch); observers hear each change.
    /// </summary>
    public class ReferenceBool : PropertyObservable
    {
        private bool _Value;

        public ReferenceBool()
        {
        }

        public ReferenceBool(bool value)
        {
            _Value = value;
        }

        public bool Value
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

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// A byte shared by reference; observers hear each change.
    /// </summary>
    public class ReferenceByte : PropertyObservable
    {
        private byte _Value;

        public ReferenceByte()
        {
        }

        public ReferenceByte(byte value)
        {
            _Value = value;
        }

        public byte Value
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

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// A string shared by reference (e.g. an identifier that several views show); observers hear each change.
    /// </summary>
    public class ReferenceString : PropertyObservable
    {
        private string _RString;

        public ReferenceString()
        {
        }

        public ReferenceString(string value)
        {
            _RString = value;
        }

        public string RString
        {
            get { return _RString; }
            set
            {
                if (_RString == value)
                    return;
                _RString = value;
                OnPropertyChanged();
            }
        }
    }
}

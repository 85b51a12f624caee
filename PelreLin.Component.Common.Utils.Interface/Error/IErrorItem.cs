namespace PelreLin.Component.Common.Utils.Error
{
    /// <summary>
    /// One error found by a compile: its weight, the identifier of the data it belongs to and its text.
    /// </summary>
    public interface IErrorItem
    {
        ErrorType Type { get; }

        string Identifier { get; }

        string Description { get; }

        string FullDescription { get; }
    }

    /// <summary>
    /// An error raised on a piece of data, named by its identifier (the area of the error). A
    /// subclass may compose a fuller text in _FullDescription; without one, FullDescription is the description.
    /// </summary>
    public abstract class VoucherError : IErrorItem
    {
        protected string _Description;

        protected string _FullDescription;

        protected VoucherError(ErrorType type, string identifier, string description)
        {
            Type = type;
            Identifier = identifier;
            _Description = description;
        }

        public ErrorType Type { get; }

        public string Identifier { get; }

        public string Area { get { return Identifier; } }

        public string Description { get { return _Description; } }

        public string FullDescription { get { return string.IsNullOrEmpty(_FullDescription) ? _Description : _FullDescription; } }
    }
}

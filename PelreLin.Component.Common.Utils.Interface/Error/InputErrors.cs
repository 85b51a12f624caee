namespace PelreLin.Component.Common.Utils.Error
{
    /// <summary>
    /// A typed value lies outside its range; the identifier names the edited item.
    /// </summary>
    public class ValueOutOfRangeError : VoucherError
    {
        public ValueOutOfRangeError(string identifier, string description)
            : base(ErrorType.Error, identifier, description)
        {
        }
    }

    /// <summary>
    /// A typed text is not accepted (e.g. an identifier against the naming rule).
    /// </summary>
    public class GeneralStringInputError : VoucherError
    {
        public GeneralStringInputError(string identifier, string description)
            : base(ErrorType.Error, identifier, description)
        {
        }
    }
}

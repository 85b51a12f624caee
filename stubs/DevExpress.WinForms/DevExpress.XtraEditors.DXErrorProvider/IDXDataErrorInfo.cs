// Stand-in for DevExpress XtraEditors.DXErrorProvider: a data object that tells the error provider the error of a property.
namespace DevExpress.XtraEditors.DXErrorProvider
{
    public interface IDXDataErrorInfo
    {
        void GetPropertyError(string propertyName, ErrorInfo info);

        void GetError(ErrorInfo info);
    }
}

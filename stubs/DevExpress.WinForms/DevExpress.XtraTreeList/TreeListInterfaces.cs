// Stand-in for DevExpress: the service interfaces that the TreeList class declares; the code calls none of their members.
namespace DevExpress.XtraPrinting { public interface IPrintableEx { } }
namespace DevExpress.Utils.Menu { public interface IDXManagerPopupMenu { } }
namespace DevExpress.Utils.Serializing
{
    public interface IXtraSerializable { }
    public interface IXtraSerializableLayout { }
    public interface IXtraSerializableLayoutEx { }
    public interface ISupportXtraSerializer { }
}
namespace DevExpress.Accessibility { public interface IAccessibleGrid { } }
namespace DevExpress.Utils.Drawing.Animation { public interface ISupportXtraAnimation { } }
namespace DevExpress.Data.Filtering.Helpers { public interface IEvaluatorDataAccess { } }
namespace DevExpress.Utils.Gesture { public interface IGestureClient { } }
namespace DevExpress.Utils.Text { public interface IStringImageProvider { } }
namespace DevExpress.XtraEditors.Filtering { public interface IFilteredComponent { } }

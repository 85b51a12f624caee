using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Obledex.Diagram.Base.NetworkView.Properties;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage
{
    /// <summary>
    /// Logic of one edit-area table: the rows it binds, which cells can be selected or edited, their
    /// colours, and reading or writing the rows from or to the device.
    /// </summary>
    internal abstract class CommonEditAreaTreeList_ViewController : IDisposable
    {
        /// <summary>The list the table binds to.</summary>
        public abstract object ViewModelList { get; }

        public virtual bool CanUploadFromDevice => false;
        public virtual bool CanDownloadToDevice => false;

        public virtual Task<MyResult> UploadFromDeviceAsync() => Task.FromResult(MyResult.Failure("Not supported"));
        public virtual Task<MyResult> DownloadToDeviceAsync() => Task.FromResult(MyResult.Failure("Not supported"));

        public virtual bool IsCellContentSelectable(object viewModel, string columnFieldName) => false;
        public virtual bool IsCellEditable(object viewModel, string columnFieldName) => false;

        public virtual void GetCellColor(object viewModel, string columnFieldName, out CellForeColor? foreColor, out CellBackColor? backColor)
        {
            foreColor = null;
            backColor = null;
        }

        /// <summary>Set by the table: called when the rows were rebuilt and have to be shown again.</summary>
        public Action RefreshDataSource { get; set; }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Base of the edit-area pages that show a table driven by a <see cref="CommonEditAreaTreeList_ViewController"/>.
    /// </summary>
    internal class CommonEditAreaTreeList : XtraUserControl, ISkinChangeable
    {
        protected CommonEditAreaTreeList_ViewController _viewController;

        public virtual void ChangeSkin()
        {
            Refresh();
        }

        /// <summary>The colour named by the value's FontInfo attribute; null for no value.</summary>
        protected static Color? GetColorFromEnum(CellForeColor? color)
        {
            return color.HasValue ? Color.FromName(GetAttribute<FontInfoAttribute>(color.Value)?.Color ?? "Black") : (Color?)null;
        }

        /// <summary>The colour named by the value's BackColorInfo attribute; null for no value.</summary>
        protected static Color? GetColorFromEnum(CellBackColor? color)
        {
            return color.HasValue ? Color.FromName(GetAttribute<BackColorInfoAttribute>(color.Value)?.Color ?? "White") : (Color?)null;
        }

        private static T GetAttribute<T>(Enum value) where T : Attribute
        {
            return value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _viewController?.Dispose();
                _viewController = null;
            }
            base.Dispose(disposing);
        }
    }
}

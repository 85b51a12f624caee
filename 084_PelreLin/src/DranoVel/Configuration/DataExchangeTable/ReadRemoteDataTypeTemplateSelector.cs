/*
 * Chooses the editor template for a read-remote cell in a DevExpress grid from the EIPData row's
 * OperationMode, and sends items that are not grid cells to the base selector. Like the read-local
 * selector, it attaches a self-removing handler that runs selection again on the row's next
 * IsTagEnable change.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    using System.Windows;
    using System.Windows.Controls;
    using PelreLin.DranoVel.Configuration.DataExchangeTable.EIP;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using DevExpress.Xpf.Grid;

    public class ReadRemoteDataTypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ReadRemoteReg_TextEditTemplate
        {
            get;
            set;
        }

        public DataTemplate ProducedTag_ComboxEditTemplate
        {
            get;
            set;
        }

        public DataTemplate ProducedTag_TextEditTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // This template is used for grid cells whose row is not EIPData.
            var defaultTemplate = this.ReadRemoteReg_TextEditTemplate;
            if (item is EditGridCellData)
            {
                var itemA = item as EditGridCellData;
                if (itemA?.RowData.Row is EIPData)
                {
                    var data = itemA.RowData.Row as EIPData;

                    System.ComponentModel.PropertyChangedEventHandler handler = null;
                    handler = (o, args) =>
                    {
                        if (args.PropertyName == nameof(EIPData.IsTagEnable))
                        {
                            // Detaching first means each handler reacts to only one IsTagEnable
                            // change.
                            data.PropertyChanged -= handler;

                            var presenter = (ContentPresenter)container;
                            // Clearing and then restoring the selector forces the presenter to
                            // choose again; assigning the same value alone would not.
                            presenter.ContentTemplateSelector = null;
                            presenter.ContentTemplateSelector = this;
                        }
                    };

                    data.PropertyChanged += handler;
                    // TAG_MODE gets the produced-tag combo box, ARBITRARY_INPUT_TAGMODE gets the
                    // produced-tag text box, and every other mode gets the remote-register text
                    // box.
                    if (data?.OperationMode == OperationModeEnum.TAG_MODE)
                    {
                        defaultTemplate = this.ProducedTag_ComboxEditTemplate;
                    }
                    else if (data?.OperationMode == OperationModeEnum.ARBITRARY_INPUT_TAGMODE)
                    {
                        defaultTemplate = this.ProducedTag_TextEditTemplate;
                    }
                    else
                    {
                        defaultTemplate = this.ReadRemoteReg_TextEditTemplate;
                    }
                }

                return defaultTemplate;
            }

            // Items that are not grid cells get the base DataTemplateSelector's choice.
            return base.SelectTemplate(item, container);
        }
    }
}

/*
 * Chooses the editor template for a read-local cell in a DevExpress grid. EIPData rows in TAG_MODE
 * or ARBITRARY_INPUT_TAGMODE get the combo box, other grid cells get the text editor, and items
 * that are not grid cells go to the base selector. Each selection for an EIPData row also attaches
 * a handler that makes the presenter run this selector again on the row's next IsTagEnable change.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    using System.Windows;
    using System.Windows.Controls;
    using PelreLin.DranoVel.Configuration.DataExchangeTable.EIP;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using DevExpress.Xpf.Grid;

    public class ReadLocalDataTypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ComsumedTag_ComboxEditTemplate
        {
            get;
            set;
        }

        public DataTemplate ReadLocalReg_TextEditTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var defaultTemplate = this.ReadLocalReg_TextEditTemplate;
            if (item is EditGridCellData)
            {
                var itemA = item as EditGridCellData;
                if (itemA?.RowData.Row is EIPData)
                {
                    var data = itemA.RowData.Row as EIPData;

                    // The handler is declared before it is assigned so the lambda can remove
                    // itself from the event.
                    System.ComponentModel.PropertyChangedEventHandler handler = null;
                    handler = (o, args) =>
                    {
                        if (args.PropertyName == nameof(EIPData.IsTagEnable))
                        {
                            data.PropertyChanged -= handler;

                            // The container is cast directly, so anything other than a
                            // ContentPresenter throws InvalidCastException here.
                            var presenter = (ContentPresenter)container;
                            // Setting the same selector again would not count as a change.
                            // Clearing it first makes WPF choose the template anew, which calls
                            // SelectTemplate and attaches a fresh handler.
                            presenter.ContentTemplateSelector = null;
                            presenter.ContentTemplateSelector = this;
                        }
                    };

                    data.PropertyChanged += handler;
                    if (data?.OperationMode == OperationModeEnum.TAG_MODE
                        || data?.OperationMode == OperationModeEnum.ARBITRARY_INPUT_TAGMODE)
                    {
                        defaultTemplate = this.ComsumedTag_ComboxEditTemplate;
                    }
                }
            }
            else
            {
                return base.SelectTemplate(item, container);
            }

            return defaultTemplate;
        }
    }
}

/*
 * Provides an intellisense text-edit view model whose behavior comes entirely from its base class;
 * it declares nothing beyond a constructor.
 */
namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    using PelreLin.Component.Motion.Axis.Model;
    using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
    using PelreLin.Component.Motion.Axis.UI.ViewModel;
    using PelreLin.Plc.Corner.Motion.Axis.Model;

    internal class VM_GraphicTextEdit_IntellisenseQuamevik : VM_GraphicTextEdit_Intellisense
    {
        /// <summary>
        /// Passes all three arguments unchanged to the base constructor, so any checks or setup
        /// happen there.
        /// </summary>
        internal VM_GraphicTextEdit_IntellisenseQuamevik(
            AxisSetting axSetting,
            AppFuncEncoderDataSourceIdentifierSelection identifierSelectedObj,
            EncoderDataSourceIdentifier dataSourceIdentifier)
            : base(axSetting, identifierSelectedObj, dataSourceIdentifier)
        {
        }
    }
}

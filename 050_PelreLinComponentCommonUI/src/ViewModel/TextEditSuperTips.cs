using DevExpress.Utils;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public static class TextEditSuperTips
    {
        /// <summary>
        /// A tooltip that shows the hint of a text editor.
        /// </summary>
        public static SuperToolTip CreateHintTips(string hint)
        {
            var tip = new SuperToolTip();
            tip.Items.Add(new ToolTipItem() { Text = hint });
            return tip;
        }
    }
}

using System.Collections.Generic;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Tooltip that shows a variable with its type and comment, and the address it stands at with
    /// the address comment.
    /// </summary>
    public class ObjCommentsTooltip : ToolTip
    {
        private string text = string.Empty;

        public event IsValidUserKeyinVarAddressHandler OnIsValidUserKeyinVarAddressEvent;

        public int IsValidUserKeyinVarAddressEventCount
        {
            get
            {
                if (OnIsValidUserKeyinVarAddressEvent == null)
                {
                    return 0;
                }

                return OnIsValidUserKeyinVarAddressEvent.GetInvocationList().Length;
            }
        }

        public void SetToolTip(string text)
        {
            this.text = text ?? string.Empty;
            Content = this.text;
        }

        public void SetToolTip(string symbolName, string symbolComment, string address, string addressComment, object dataType)
        {
            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(symbolName))
                lines.Add(dataType == null ? symbolName : symbolName + " : " + dataType);
            if (!string.IsNullOrEmpty(symbolComment))
                lines.Add(symbolComment);
            // The address is shown only when it is one that the user may type.
            if (!string.IsNullOrEmpty(address) && address != symbolName
                && (OnIsValidUserKeyinVarAddressEvent == null || OnIsValidUserKeyinVarAddressEvent(address)))
                lines.Add(address);
            if (!string.IsNullOrEmpty(addressComment))
                lines.Add(addressComment);
            SetToolTip(string.Join("\n", lines));
        }

        /// <summary>
        /// A tooltip with the text set last, for one element; none while there is no text.
        /// </summary>
        public ToolTip GetToolTip()
        {
            return string.IsNullOrEmpty(text) ? null : new ToolTip { Content = text };
        }
    }
}

using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Base of the parts of networks and blocks that the user edits in place (symbols, names, labels, comments).
    /// </summary>
    public class ObjEditorPartBase : ObjectSymbolBase
    {
        public ObjEditorPartBase(long id, string text, bool isEnable)
            : base(id, text, isEnable)
        {
        }

        public ObjEditorPartBase(Dictionary<int, System.Drawing.Color> colors, long id, string text, bool isEnable)
            : base(id, text, isEnable)
        {
            this.colors = colors;
        }

        /// <summary>
        /// A click on the shape of the network's label, title or comment.
        /// </summary>
        public event OnHitNetworkBgEditorHandler OnHitNetworkBgEditorEvent;

        public void OnHitNetworkBgEditor(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OnHitNetworkBgEditorEvent?.Invoke(ID, sender, e);
        }
    }
}

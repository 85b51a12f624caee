using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// In-place text editor of a network.
    /// </summary>
    public class ObjCommonEditor : ObjEditorBase
    {
        /// <summary>
        /// A click on the editor of the network's label, title or comment.
        /// </summary>
        public event OnHitNetworkBgEditorHandler OnHitNetworkBgEditorEvent;

        /// <summary>
        /// The symbol that the editor stood on before.
        /// </summary>
        public long PreSymbolID { get; set; }

        public void OnHitNetworkBgEditor(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OnHitNetworkBgEditorEvent?.Invoke(ID, sender, e);
        }

        public ObjCommonEditor(long id, string text, bool isEnable)
            : base(id, text, isEnable)
        {
        }

        public ObjCommonEditor(Dictionary<int, System.Drawing.Color> colors, long id, string text, bool isEnable)
            : base(colors, id, text, isEnable)
        {
        }
    }
}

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
    public class ObjCommonEditor : ObjEditorBase, IActiveEditor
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

        private long? networkID;

        /// <summary>
        /// The network that the editor stands on: its parent network unless set otherwise.
        /// </summary>
        public long NetworkID
        {
            get { return networkID ?? ParentNetwork?.ID ?? 0; }
            set { networkID = value; }
        }

        public string OriginalText { get; set; }

        /// <summary>
        /// The value being edited is the editor's text.
        /// </summary>
        public object EditValue
        {
            get { return Text; }
            set { Text = value?.ToString(); }
        }

        public int SelectionStart { get; set; }

        public int SelectionLength { get; set; }

        public void SelectAll()
        {
            Select(0, Text?.Length ?? 0);
        }

        public void Select(int start, int length)
        {
            SelectionStart = start;
            SelectionLength = length;
        }

        /// <summary>
        /// The editor draws its whole text, so there is no line to scroll to.
        /// </summary>
        public void ScrollToLine(int line)
        {
        }

        public string RemoveText(int startIndex, int count)
        {
            Text = Text.Remove(startIndex, count);
            return Text;
        }

        public string InsertText(int startIndex, string value)
        {
            Text = (Text ?? string.Empty).Insert(startIndex, value);
            return Text;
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

using PelreLin.DranoVel.Programming.TextEditor.OnLine;
using PelreLin.DranoVel.Programming.UI.Utility.Module;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public sealed partial class STViewModel
    {
        /// <summary>
        /// Puts the monitored values behind the addresses and variables of the text (and the write
        /// box behind the value box that is folded out); InitialOffline takes them away again.
        /// </summary>
        private void InitialTextboxGenerator()
        {
            var textView = TextEditorView.TextArea.TextView;
            onlineTextBoxGenerator = new OnlineTextBoxElementGenerator(GetOnLineAddress(TextEditorView.Text),
                DeviceInfoObject.MonitorAdaptor, TextEditorView, fontSize, new SetRegisterModel(), programmingProject, AddressManager);
            writeRegTextBoxGenerator = new WriteRegTextBoxElementGenerator();
            textView.ElementGenerators.Add(onlineTextBoxGenerator);
            textView.ElementGenerators.Add(writeRegTextBoxGenerator);
            OnlineTextBoxGenerator_AttachEvent();
            textView.CurrentLineHighlightRenderer.LineChanged += TextView_CurrentLineChanged;
            TextEditorView.TextArea.SelectionChanged += TextArea_SelectionChanged;
            UpdateVisibleList();
            textView.Redraw();
        }
    }
}

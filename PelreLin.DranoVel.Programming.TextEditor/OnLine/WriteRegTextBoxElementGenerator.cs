using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Rendering;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    /// <summary>
    /// Shows an input box behind the online box that is folded out (the register offered for
    /// writing, told by OnlineTextBoxElementGenerator.SetWriteRegWrapperEvent), filled with the
    /// register's monitored value; the lines whose boxes change are reported by UpdateVisualLines.
    /// </summary>
    public class WriteRegTextBoxElementGenerator : VisualLineElementGenerator
    {
        private WriteRegWrapper writeRegWrapper;
        private string monitorValue = string.Empty;
        private TextBox textbox;

        public event Action<IEnumerable<int>> UpdateVisualLines;

        public bool AnyTextboxHovered => textbox?.IsMouseOver == true;

        public void OnSetWriteRegWrapper(WriteRegWrapper wrapper, string value)
        {
            var changedOffsets = new List<int>();
            if (writeRegWrapper != null && writeRegWrapper.Offset > -1)
            {
                changedOffsets.Add(writeRegWrapper.Offset);
            }

            writeRegWrapper = wrapper;
            monitorValue = value ?? string.Empty;
            if (wrapper != null && wrapper.IsFoldOut && wrapper.Offset > -1)
            {
                changedOffsets.Add(wrapper.Offset);
            }

            UpdateVisualLines?.Invoke(changedOffsets);
        }

        public void DetachEvent()
        {
            UpdateVisualLines = null;
            writeRegWrapper = null;
            textbox = null;
        }

        public override int GetFirstInterestedOffset(int startOffset)
        {
            if (writeRegWrapper == null || !writeRegWrapper.IsFoldOut || writeRegWrapper.Offset < 0)
            {
                return -1;
            }

            int end = writeRegWrapper.Offset + writeRegWrapper.Length;
            return end >= startOffset ? end : -1;
        }

        public override VisualLineElement ConstructElement(int offset)
        {
            textbox = new TextBox { Text = monitorValue, MinWidth = 40 };
            textbox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    OnSetWriteRegWrapper(new WriteRegWrapper(false, -1, 0, "", null), "");
                }
            };
            return new InlineObjectElement(0, textbox);
        }
    }
}

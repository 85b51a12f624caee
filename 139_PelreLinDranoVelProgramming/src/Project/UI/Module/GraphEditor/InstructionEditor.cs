/*
 * A DevExpress text editor subclass whose key-down and key-up overrides pass every event straight
 * to the base control, so it behaves like the base editor.
 */
using System.Windows.Input;
using DevExpress.Xpf.Editors;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class InstructionEditor : TextEdit
    {
        public InstructionEditor()
        {}

        public void EnterKeyEvent(KeyEventArgs e)
        {}

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }
    }
}

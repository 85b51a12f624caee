using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    /// <summary>
    /// The coil tool of the ladder editor's tool bar: whether coils may be placed.
    /// </summary>
    public class LadderEditorVMCoilFunction : UIViewModelBase
    {
        public LadderEditorVMCoilFunction()
        {
            CoilEnabled = true;
        }

        public bool CoilEnabled
        {
            get { return GetProperty(() => CoilEnabled); }
            set { SetProperty(() => CoilEnabled, value); }
        }
    }
}

/*
 * View model exposing PreviewCommand, which is created through DelegateCommandFactory on first
 * access and bound to OnPreview; the same instance is returned afterwards.
 */
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework.Modules.Print
{
    public class PrintPreviewModel : ViewModelBase
    {
        private ICommand _PreviewCommand;

        public ICommand PreviewCommand
        {
            get { return _PreviewCommand ?? (_PreviewCommand = DelegateCommandFactory.Create(OnPreview, true)); }
        }


        public PrintPreviewModel()
        {
           
        }

        private void OnPreview()
        {
  
        }
    }
}

/*
 * Presents the compiler settings page to the option framework. One CCompilerSettingView is created
 * per instance and exposed as an object. Each save, cancel, XML and default call is passed to the
 * CCompilerSettingViewModel set as that view's DataContext, so this class keeps no settings of its
 * own.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    public class CompilerSettingViewModel : ViewModelBase, IOptionEditorViewModel
    {
        /// <summary>
        /// Created once per instance, so every forwarded call reaches the same view and data
        /// context.
        /// </summary>
        CCompilerSettingView cCompilerSettingView = new CCompilerSettingView();

        public CompilerSettingViewModel()
        {
        }

        ~CompilerSettingViewModel()
        {

        }

        /// <summary>
        /// Returns a fixed key, unchanged on every read.
        /// </summary>
        public string PageName
        {
            get
            {
                return "PRG_SET_COMPILER";
            }
        }

        public string PagePath
        {
            get { return "PRG_SET_PROGRAMMING"; }
        }

        public object CCompilerSettingView { get { return cCompilerSettingView; } }

        /// <summary>
        /// Here the name means the property, not the type. If the view is not a UserControl, or its
        /// DataContext is not a CCompilerSettingViewModel, the as casts give null and the call
        /// throws NullReferenceException.
        /// </summary>
        public void SaveChanges()
        {
            (((CCompilerSettingView as System.Windows.Controls.UserControl).DataContext) as CCompilerSettingViewModel).SaveChanges();
        }

        public void CancelChanges()
        {
            (((CCompilerSettingView as System.Windows.Controls.UserControl).DataContext) as CCompilerSettingViewModel).CancelChanges();
        }

        public void AppendXml(XElement source)
        {
            (((CCompilerSettingView as System.Windows.Controls.UserControl).DataContext) as CCompilerSettingViewModel).AppendXml(source);
        }

        public void LoadXml(XElement source)
        {
            (((CCompilerSettingView as System.Windows.Controls.UserControl).DataContext) as CCompilerSettingViewModel).LoadXml(source);
        }

        public void SetDefault()
        {
            (((CCompilerSettingView as System.Windows.Controls.UserControl).DataContext) as CCompilerSettingViewModel).SetDefault();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DIAStudio.Resources;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DIAStudio.BribeLor.Modules.About
{
    /// <summary>The about dialog: the version page above the add-on page (its own page is not in the tree).</summary>
    public class AboutView : UserControl
    {
        public AboutView()
        {
            DataContext = new AboutViewModel();
            StackPanel pages = new StackPanel();
            pages.Children.Add(new VersionInfoView());
            pages.Children.Add(new AddOnInfoView());
            Content = pages;
        }
    }

    /// <summary>Closing the about dialog raises Canceled.</summary>
    public class AboutViewModel : UIViewModelBase
    {
        public AboutViewModel()
        {
            CancelCommand = DelegateCommandFactory.Create(() => Canceled?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler Canceled;

        public ICommand CancelCommand { get; }
    }

    /// <summary>The version page: the company's web address it links to.</summary>
    public class VersionInfoViewModel : UIViewModelBase
    {
        public string Website => CompanyInfo.CompanyURL;
    }

    /// <summary>The add-on page: name and version of each of the suite's assemblies loaded in the program.</summary>
    public class AddOnInfoViewModel : UIViewModelBase
    {
        public IEnumerable<string> AddOns { get; } = AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic && a.GetName().Name.StartsWith("PelreLin.", StringComparison.Ordinal))
            .Select(a => a.GetName().Name + " " + a.GetName().Version)
            .OrderBy(n => n)
            .ToList();
    }
}

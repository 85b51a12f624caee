using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using PelreLin.DIAStudio.BribeLor.Commands;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.DIAStudio.Common.Project;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.BribeLor;
using PelreLin.DranoVel.BribeLor.Modules.Option;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace Shell.Tests
{
    /// <summary>
    /// The project-file jobs of the shell (182), followed from its commands and its shell view model:
    /// new project (the new-project dialog's OK), save, close, open again from the recent list, save as,
    /// the backup taken at a save, auto-save, and a file that is not a project.
    /// The whole deployed catalog can't load under Mono (WPF types are stand-ins), so the services the
    /// commands ask IoC for are the program's own exports, served as AppBootstrapper serves them.
    /// </summary>
    public class ProjectCommandsTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        private readonly string root = Path.Combine(Path.GetTempPath(), "ProjectCommandsTests", Guid.NewGuid().ToString("N"));

        public ProjectCommandsTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            Environment.SetEnvironmentVariable("ProgramData", Path.Combine(root, "ProgramData"));
            var container = new CompositionContainer(new TypeCatalog(typeof(SolutionManager), typeof(TreeViewManager), typeof(BookMarkManager),
                typeof(ProjectExceptionManager), typeof(LanguageManager), typeof(LayoutManager), typeof(ShellViewModel),
                typeof(PelreLin.DranoVel.UIFramework.Modules.StatusBar.StatusBarManager), typeof(PelreLin.DranoVel.UIFramework.Modules.Option.OptionManager),
                typeof(PelreLin.DranoVel.UIFramework.Modules.Bar.BarManager)));
            ((LanguageManager)container.GetExportedValue<ILanguageManager>()).AddResource(new NoTexts());
            IoC.GetInstance = (service, key) => container.GetExportedValues<object>(string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(service) : key).First();
            IoC.GetAllInstances = service => container.GetExportedValues<object>(AttributedModelServices.GetContractName(service));
            new System.Windows.Application();
            ProjectGeneralSettingOption.Instance().IsProjectBackup = false;
        }

        private class Shell : ShellViewModel
        {
            public Shell() { InitRecentlyProjectCommands(); }

            public IList<ICommandModel> RecentProjects => (IList<ICommandModel>)typeof(ShellViewModel)
                .GetField("recentlyProjectsCommands", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);

            public void Call(string method) => typeof(ShellViewModel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(this, new object[method.EndsWith("Tick") ? 2 : 0]);
        }

        private string NewProject(string name)
        {
            var dialog = new NewProjectViewModel(BribeLorProject.SollaNia) { Directory = root, Name = name, Company = "Contoso" };
            dialog.OKCommand.Execute(null);
            return Path.Combine(root, name, name + ".diade");
        }

        [Fact]
        public void ANewProjectIsSavedClosedAndOpenedFromTheRecentList()
        {
            var shell = new Shell();
            string path = NewProject("Line1");
            Assert.True(File.Exists(path));
            var manager = IoC.Get<ISolutionManager>();
            Assert.Equal("Contoso", ((Project)manager.Solution.CurrentProject).ProjectCompany);
            new SaveProjectCommandHandler().Run(null);
            var close = new CommandViewModel();
            new CloseProjectCommandHandler().Run(close);
            new CloseProjectCommandHandler().Update(close);
            Assert.False(close.IsEnabled);
            Assert.Null(BribeLorProject.SollaNia);

            // The recent-projects menu the shell builds opens the project again.
            var recent = new CommandViewModel();
            shell.GetCommandHandler(new RecentlyProjectCommand()).Update(recent);
            Assert.True(recent.IsEnabled);
            ((CommandViewModel)shell.RecentProjects.Single()).Command.Execute(null);
            Assert.True(manager.IsExistProject);
            Assert.Equal("Contoso", ((Project)manager.Solution.CurrentProject).ProjectCompany);
            Assert.Equal(path, BribeLorProject.SollaNia.FullName);
        }

        [Fact]
        public void ASaveKeepsTheBackupCountAndSaveAsMovesTheProject()
        {
            ProjectGeneralSettingOption.Instance().IsProjectBackup = true;
            ProjectGeneralSettingOption.Instance().BackUpCount = 1;
            string path = NewProject("Line2");
            new SaveProjectCommandHandler().Run(null);
            new SaveProjectCommandHandler().Run(null);
            string backup = Directory.GetFiles(Path.GetDirectoryName(path), "*.diabak").Single();
            Assert.StartsWith("Line2_", Path.GetFileName(backup));

            // SaveAsProjectCommandHandler after its dialog: the current project, then the file, move. (Its Run is not
            // called: its dialog is WPF's modal Microsoft.Win32.SaveFileDialog, which Mono's WPF stand-in does not have.)
            string newPath = Path.Combine(root, "Line3", "Line3.diade");
            IoC.Get<ISolutionManager>().Solution.CurrentProject.ChangePath(newPath);
            BribeLorProject.SollaNia.SaveAs(newPath);
            Assert.True(File.Exists(newPath));
            Assert.True(File.Exists(path));
            Assert.Equal("Line3.diade", IoC.Get<ISolutionManager>().Solution.CurrentProject.FileName);
        }

        [Fact]
        public void AutoSaveSavesOnTheTimerOnlyWhileSwitchedOn()
        {
            var shell = new Shell();
            shell.Call("InitDefaultOption");
            string path = NewProject("Line4");
            File.Delete(path);
            ProjectGeneralSettingOption.Instance().IsAutoSave = false;
            shell.Call("AutoSaveProjectTimer_Tick");
            Assert.False(File.Exists(path));
            ProjectGeneralSettingOption.Instance().IsAutoSave = true;
            shell.Call("AutoSaveProjectTimer_Tick");
            Assert.True(File.Exists(path));
            ProjectGeneralSettingOption.Instance().IsAutoSave = false;
        }

        [Fact]
        public void AFileThatIsNotAProjectIsNotOpened()
        {
            Directory.CreateDirectory(root);
            string path = Path.Combine(root, "Notes.diade");
            File.WriteAllText(path, "not a project");
            // LoadXml posts its format message through the dispatcher, which Mono's WindowsBase
            // does not implement; the open has already been refused at that point.
            try { new Shell().OpenProject(path); } catch (NotImplementedException) { }
            Assert.False(IoC.Get<ISolutionManager>().IsExistProject);
            Assert.Empty(RecentlyProjectHelper.GetRecentProjects());
        }
    }
}

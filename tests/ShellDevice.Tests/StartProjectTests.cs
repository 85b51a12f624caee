using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.DIAStudio.Common.Device;
using PelreLin.DIAStudio.DIAStudio.Common.Project;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.BribeLor.Modules.Option;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.DranoVel.Common.Device;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace ShellDevice.Tests
{
    /// <summary>
    /// The main application's start (182): the shell's InitCommand (OnInit) makes a new project and adds the
    /// controller of class 0001, product 0x000002000001, from the description file and device index the build
    /// deploys beside the program, then opens its data tracer. Under Mono the start runs up to its new-project
    /// page (WPF); the test takes its remaining steps as OpenNewProject does. The tracer's view (WPF) is not opened.
    /// </summary>
    public class StartProjectTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        /// <summary>The shell without its docked layout and status bar, which are WPF and do not run under Mono.</summary>
        private class StartShell : ShellViewModel
        {
            protected override void InitDefaultLayout()
            {
            }

            protected override void InitStatusBar()
            {
            }
        }

        [Fact]
        public void TheStartsProjectHoldsTheControllerWithItsTracer()
        {
            string root = Path.Combine(Path.GetTempPath(), "StartProjectTests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            Environment.SetEnvironmentVariable("ProgramData", Path.Combine(root, "ProgramData"));
            // The program's exports that the start asks for, and every command of the assemblies the controller's menus come from.
            var commandTypes = new[] { typeof(PasteCommand), typeof(ShellViewModel), typeof(PelreLin.DranoVel.PLC.AS), typeof(PelreLin.DranoVel.Programming.Project.UI.PreCompileManager.PreCompileManager) }
                .SelectMany(t => { try { return t.Assembly.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(loaded => loaded != null).ToArray(); } })
                .Where(t => { try { return typeof(CommandBases).IsAssignableFrom(t) && !t.IsAbstract; } catch (TypeLoadException) { return false; } });
            var container = new CompositionContainer(new TypeCatalog(commandTypes.Concat(new[] { typeof(SolutionManager), typeof(TreeViewManager), typeof(BookMarkManager),
                typeof(ProjectExceptionManager), typeof(LanguageManager), typeof(LayoutManager), typeof(ShellViewModel),
                typeof(PelreLin.DranoVel.UIFramework.Modules.StatusBar.StatusBarManager), typeof(PelreLin.DranoVel.UIFramework.Modules.Option.OptionManager),
                typeof(PelreLin.DranoVel.UIFramework.Modules.Bar.BarManager), typeof(PelreLin.DIAStudio.UIFramework.Commands.CommandManager),
                typeof(PelreLin.DranoVel.Programming.Project.UI.PreCompileManager.PreCompileManager), typeof(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListManager) })));
            container.ComposeExportedValue<IEventAggregator>(new EventAggregator());
            ((LanguageManager)container.GetExportedValue<ILanguageManager>()).AddResource(new NoTexts());
            IoC.GetInstance = (service, key) => container.GetExportedValues<object>(string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(service) : key).FirstOrDefault();
            IoC.GetAllInstances = service => container.GetExportedValues<object>(AttributedModelServices.GetContractName(service));
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.CommandManager = null; // as in a new process: the framework asks the start's container (an earlier test may have left its own)
            container.GetExportedValue<ILanguageManager>().ChangeLanguage("en-US", false);
            new System.Windows.Application();
            ProjectGeneralSettingOption.Instance().IsProjectBackup = false;

            var shell = new StartShell();
            container.SatisfyImportsOnce(shell);

            // The start runs until its new-project page (OpenNewProject's NewProjectView), a WPF page whose parts Mono does not build.
            Exception stop = Record.Exception(() => shell.InitCommand.Execute(null));
            Assert.Contains("NewProjectView", stop?.ToString());
            // OpenNewProject's next steps as it takes them: the page's OK on the current project (in the test's folder), then
            // the controller of class 0001, product 0x000002000001, from the description file and index deployed beside the program.
            new NewProjectViewModel(IoC.Get<ISolutionManager>().Solution?.CurrentProject) { Directory = root }.OKCommand.Execute(null);
            IProject project = IoC.Get<ISolutionManager>().Solution.CurrentProject;
            Assert.True(new DeviceOperationManager(project).AddDevice("0001", "0x000002000001", "01.04.00", new System.Collections.ObjectModel.ObservableCollection<string> { "Controller_1" }, CloneType.NONE, null));

            var device = Assert.IsType<PelreLin.DranoVel.PLC.AS>(project.Devices.Single());
            Assert.Equal("Controller_1", device.Name);
            device.FunctionNode.TryGetValue("PLC_DATA_TRACER", out var tracer);
            Assert.IsType<PelreLin.DranoVel.Plc.Function.Oscilloscope.PlcDataTracer>(tracer);
        }
    }
}

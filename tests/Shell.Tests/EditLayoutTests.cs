using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Caliburn.Micro;
using PelreLin.DIAStudio.BribeLor.Modules.MainWindow.ViewModels;
using PelreLin.DranoVel.UIFramework.Modules.Bar;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using PelreLin.DranoVel.UIFramework.Modules.StatusBar;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using PelreLin.DranoVel.BribeLor;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using Xunit;

namespace Shell.Tests
{
    /// <summary>The shell's edit routing and window layouts (182): menu commands go to the active document; layouts are saved, applied and reset.</summary>
    public class EditLayoutTests
    {
        /// <summary>
        /// A document that handles the edit commands itself, as the program's editors do. The editors'
        /// own documents are made by their WPF views, which do not run here (133's AddressCommentView
        /// makes its AddressCommentViewModel in its constructor; 139's LadderViewModel holds the WPF
        /// canvas LadderCanvasVM).
        /// </summary>
        private class Document : DocumentPanelViewModel, ICommandRerouter, ICommandHandler
        {
            public readonly List<string> Runs = new List<string>();
            protected override LayoutPanelPosition WorkspaceName => default(LayoutPanelPosition);
            public ICommandHandler GetCommandHandler(CommandViewModel command) => command is CopyCommand || command is PasteCommand ? this : null;
            public void Run(CommandViewModel command) => Runs.Add(command.GetType().Name);
            public void Update(CommandViewModel command) => command.IsEnabled = true;
        }

        private class Shell : ShellViewModel
        {
            public List<ICommandModel> WindowCommands() => CreateWindowCommands();

            public List<ICommandModel> ToolCommands() => CreateToolCommands();
        }

        static EditLayoutTests()
        {
            // The commands' glyphs are pack URIs, which WPF registers.
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
        }

        /// <summary>The shell, its main window and the managers they import, joined as the application's MEF container joins them.</summary>
        private static readonly CompositionContainer container = Compose();

        private static CompositionContainer Compose()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(ShellViewModel), typeof(MainWindowViewModel), typeof(PelreLin.DranoVel.UIFramework.Modules.Layout.LayoutManager),
                typeof(StatusBarManager), typeof(OptionManager), typeof(BarManager), typeof(BookMarkManager), typeof(PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager),
                Type.GetType("PelreLin.DIAStudio.BribeLor.Modules.Option.EnvironmentGeneralSettingViewModel, BribeLor", true),
                typeof(PelreLin.DIAStudio.UIFramework.Commands.CommandManager), typeof(CopyCommand), typeof(PasteCommand)));
            container.ComposeExportedValue<IEventAggregator>(new EventAggregator());
            return container;
        }

        private static void Join()
        {
            IoC.GetInstance = (type, key) => container.GetExportedValues<object>(AttributedModelServices.GetContractName(type)).FirstOrDefault();
            IoC.GetAllInstances = type => container.GetExportedValues<object>(AttributedModelServices.GetContractName(type));
        }

        [Fact]
        public void EditCommandsOfTheMenuRunOnTheActiveDocument()
        {
            Join();
            ILayoutManager layouts = IoC.Get<ILayoutManager>();

            // The menu's commands, as the shell takes them from the command manager.
            var commands = IoC.Get<ICommandManager>();
            var copy = commands.GetCommand(typeof(CopyCommand));
            var document = new Document();
            layouts.ActiveLayoutPanel = document;

            Assert.True(copy.Command.CanExecute(null));
            copy.Command.Execute(null);
            commands.GetCommand(typeof(PasteCommand)).Command.Execute(null);
            Assert.Equal(new[] { "CopyCommand", "PasteCommand" }, document.Runs);
        }

        [Fact]
        public void LayoutsAreSavedAppliedAndResetWithoutMovingTheDocuments()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "EditLayoutTests", Guid.NewGuid().ToString("N")));
            var left = new LayoutGroup { Name = "Left" };
            var right = new LayoutGroup { Name = "Right" };
            var solution = new LayoutPanel { Name = "Solution" };
            left.Add(solution);
            var documents = new DocumentGroup { Name = "Documents" };
            var document = new DocumentPanel { Name = "Main" };
            documents.Add(document);
            var center = new LayoutGroup { Name = "CenterHost" };
            center.Add(documents);
            var root = new LayoutGroup { Name = "Root" };
            root.Add(left);
            root.Add(center);
            root.Add(right);
            var dock = new DockLayoutManager { LayoutRoot = root };
            Join();
            var shell = new Shell { DockLayoutManager = dock };
            shell.WorkspaceManager = WorkspaceManager.GetWorkspaceManager(dock);
            // The layout deployed beside the program.
            Directory.CreateDirectory(Path.GetDirectoryName(App.GetDefaultWorkSpaceLayoutFilePath()));
            shell.SaveLayout(App.GetDefaultWorkSpaceLayoutFilePath());

            List<ICommandModel> window = shell.WindowCommands();
            Func<string, CommandViewModel> menu = key => window.OfType<CommandViewModel>().Single(c => c.Key == key);
            right.Add(solution);
            menu("BOP_SAVEWINDOWSLAYOUT").Command.Execute(null);
            Assert.True(File.Exists(Path.Combine(App.UserBribeLorDirectoryPath, "WindowLayouts", "Layout 1.xml")));
            left.Add(solution);

            ICommandModel saved = menu("BOP_APPLYWINDOWSLAYOUT").Commands.Single();
            ((CommandViewModel)saved).Command.Execute(null);
            Assert.Same(right, solution.Parent);
            Assert.Same(center, document.Parent.Parent);

            menu("BOP_RESETWINDOWSLAYOUT").Command.Execute(null);
            Assert.Same(left, solution.Parent);
            Assert.Same(center, document.Parent.Parent);
        }
    
        [Fact]
        public void TheLanguageChosenInTheToolMenuIsSavedInTheOptionsAndReadBack()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "EditLayoutTests", Guid.NewGuid().ToString("N")));
            Join();
            // The user's settings folder, as App.OnStartup makes it.
            Directory.CreateDirectory(Path.GetDirectoryName(App.DesignerOptionFileName));
            ILanguageManager languages = UIFrameworkManager.LanguageManager;
            int chinese = languages.SupportedCultures.FindIndex(c => c.Name == "zh-TW");
            IList<ICommandModel> menu = ((CommandViewModel)new Shell().ToolCommands()[0]).Commands;

            ((CommandViewModel)menu[chinese]).Command.Execute(null);
            Assert.Equal("zh-TW", languages.CurrentCulture.Name);
            Assert.Contains("CurrentLanguage=\"zh-TW\"", File.ReadAllText(App.DesignerOptionFileName));

            // The next start reads the option file back and switches to its language.
            languages.ChangeLanguage("en-US");
            new OptionManager().Open(App.DesignerOptionFileName);
            Assert.Equal("zh-TW", languages.CurrentCulture.Name);
        }
    }
}

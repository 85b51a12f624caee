using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.AxisComponentAdapter;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.ComponentContainer;
using PelreLin.DranoVel.ComponentContainer.ViewModel;
using PelreLin.DranoVel.ECAMComponentAdapter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// The component container (080): the shell's edit, undo and redo commands routed to the
    /// hosted WinForms component, and the component's messages put into the error list.
    /// </summary>
    public class ComponentContainerTests
    {
        /// <summary>A hosted component whose context menu records what the container asks of it.</summary>
        private class Component : IAxisAdapter, IECAMAdapter, IContextMenu
        {
            public readonly List<string> Calls = new List<string>();
            public bool Allowed;
            public Control View => null;
            public IContextMenu ContextMenu => this;
            public bool Save(string fullPath) => true;
            public bool Load(string fullPath) => true;
            public bool Load(string fullPath, bool isUpload, bool useAlternativeLzma) => true;
            public void ChangeLanguage(int LCID) => Calls.Add("Language " + LCID);
            public void OnlineChange(bool status) { }
            public void Dispose() { }
            public bool CanCopy() => Allowed;
            public void Copy() => Calls.Add("Copy");
            public bool CanDelete() => Allowed;
            public void Delete() => Calls.Add("Delete");
            public bool CanCut() => Allowed;
            public void Cut() => Calls.Add("Cut");
            public bool CanPaste() => Allowed;
            public void Paste() => Calls.Add("Paste");
            public void Add() { }
            public bool CanAdd() => false;
            public void ShowProperty() { }
            public bool CanShowProperty() => false;
            public void Import() { }
            public bool CanImport() => false;
            public void Export() { }
            public bool CanExport() => false;
            public void Redo() => Calls.Add("Redo");
            public bool CanRedo() => Allowed;
            public void Undo() => Calls.Add("Undo");
            public bool CanUndo() => Allowed;
            public void Enable() { }
            public bool CanEnable() => false;
            public void Disable() { }
            public bool CanDisable() => false;
        }

        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        static ComponentContainerTests()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            ErrorListManager errorList = null;
            var others = IoC.GetInstance;
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager
                : type == typeof(IErrorListManager) ? errorList ?? (errorList = new ErrorListManager()) : others(type, key);
        }

        // The shell's commands carry WPF icons and key gestures, which Mono lacks; the routing
        // looks at their type only.
        private static T Command<T>() where T : CommandViewModel => (T)FormatterServices.GetUninitializedObject(typeof(T));

        [Fact]
        public void EditCommandsAreRunOnTheHostedAxisComponent()
        {
            var component = new Component();
            var container = new AxisContainerViewModel(component);

            foreach (var command in new CommandViewModel[] { Command<CutCommand>(), Command<CopyCommand>(), Command<PasteCommand>(), Command<DeleteCommand>() })
            {
                var handler = container.GetCommandHandler(command);
                component.Allowed = false;
                handler.Update(command);
                Assert.False(command.IsEnabled);
                component.Allowed = true;
                handler.Update(command);
                Assert.True(command.IsEnabled);
                handler.Run(command);
            }

            Assert.Equal(new[] { "Cut", "Copy", "Paste", "Delete" }, component.Calls);
            // Undo belongs to the cam container only.
            Assert.Null(container.GetCommandHandler(Command<UndoCommand>()));
        }

        [Fact]
        public void UndoAndRedoAreRunOnTheHostedCamComponent()
        {
            var component = new Component { Allowed = true };
            var container = new ECAMContainerViewModel(component);

            container.GetCommandHandler(Command<UndoCommand>()).Run(null);
            container.GetCommandHandler(Command<RedoCommand>()).Run(null);

            Assert.Equal(new[] { "Undo", "Redo" }, component.Calls);
            Assert.Null(container.GetCommandHandler(Command<CopyCommand>()));
        }

        [Fact]
        public void ComponentMessagesGoToTheCompilerErrorList()
        {
            var errorList = (ErrorListManager)UIFrameworkManager.ErrorListManager;
            var shown = new List<ErrorListType?>();
            errorList.ActivateLayout += (s, e) => shown.Add(e?.CompilerType);
            var provider = new BasicUIProvider { MessageArg_DeviceName = "AS332T", MessageArg_FunctionName = "AXIS_SETTING" };

            provider.ShowGeneralMessage(new ShowGeneralMessageArgs(ComponentErrorListItemType.Warning, "Axis 1 has no drive"));
            provider.ShowGeneralMessage(new ShowGeneralMessageArgs(ComponentErrorListItemType.None, "dropped"));

            errorList.SelectTypeData = errorList.TypeSources.Single(x => x.Value == ErrorListType.Compiler);
            var item = errorList.Items.Single(x => x.Description.StartsWith("Axis 1"));
            Assert.Equal(new object[] { ErrorListType.Compiler, ErrorListItemType.Warning, "AXIS_SETTING", "AS332T" },
                new object[] { item.CompilerType, item.ItemType, item.Program, item.Position });
            Assert.DoesNotContain(errorList.Items, x => x.Description == "dropped");
            Assert.Equal(new ErrorListType?[] { ErrorListType.Compiler }, shown);
        }
    }
}

using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Module.Pou;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// The programming tree's POU dialogs (145): the properties dialog renames a POU on OK, the
    /// SFC new-action dialog adds an action once and refuses the same name again, and the task's
    /// assign dialog assigns nothing on OK while no POU is chosen.
    /// </summary>
    public class ProjectUiDialogTests
    {
        [Fact]
        public void PropertiesDialogRenamesThePouOnConfirm()
        {
            var pou = new POU("Main", PouType.PROGRAM, new Body(new STWorkSheet()), new PouInterface(new LocalVarWorkSheet()));
            bool closed = false;
            var vm = new PouPropertiesViewModel(pou, null, null) { Name = "Conveyor", Comment = "belt" };
            vm.Confirmed += (s, e) => closed = true;

            vm.OnConfirm();

            Assert.True(closed);
            Assert.Equal("Conveyor", pou.Name);
            Assert.Equal("belt", pou.Comment);
        }

        [Fact]
        public void NewActionIsAddedOnceToTheSfcPou()
        {
            var sfc = new POU("Seq", PouType.PROGRAM, new Body(new STWorkSheet()), new PouInterface(new LocalVarWorkSheet()), new ActionManager(), new TransitionManager());
            var vm = new NewActionViewModel(sfc, new StFactory(), null, null, null) { Name = "Fill" };
            SfcAction added = null;
            vm.AddAction += a => added = a;

            vm.OnAdd();

            Assert.Same(added, sfc.ActionManager.ActionList[0]);
            Assert.False(vm.CanAdd());
        }

        [Fact]
        public void AssignDialogOkWithNoPouChosenAssignsNothing()
        {
            var vm = new PelreLin.DranoVel.Programming.Project.UI.Module.Task.AddPOUInstanceViewModel(
                new System.Collections.ObjectModel.ObservableCollection<UnassignedPOU>(), new System.Collections.ObjectModel.ObservableCollection<UnassignedPOU>(),
                null, new IecTask("Cyclic_0", TaskMode.Cyclic), true, new PelreLin.DranoVel.Undo.UndoableActionManager());
            PouInstance added = null;
            vm.AddPOUInstance += p => added = p;

            vm.AddPOUInstanceCommand.Execute(null);

            Assert.Null(added);
        }

        private class StFactory : PelreLin.DranoVel.Programming.Project.IProgrammingFactory
        {
            public PelreLin.DranoVel.Tag.Parser.VarTypeParser VarTypeParser => null;
            public SfcAction GetAction(string name, PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage language) => new SfcAction(name, new Body(new STWorkSheet()));
            public Transition GetTransition(string name, PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage language) => new Transition(name, new Body(new STWorkSheet()));
            public POU GetPOU(string name, PouType pouType, PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage language) => null;
            public Method GetMethod(string name, PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage language) => null;
        }
    }
}

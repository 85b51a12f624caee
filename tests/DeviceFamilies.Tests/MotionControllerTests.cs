using System;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Quamevik.Function.Programming.Options;
using PelreLin.DranoVel.Quamevik.Function.Programming.Task;
using PelreLin.DranoVel.UIFramework;
using Xunit;

namespace DeviceFamilies.Tests
{
    /// <summary>The motion controller's task setup (programming), through its task manager view model.</summary>
    public class MotionControllerTests
    {
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        static MotionControllerTests()
        {
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
        }

        [Fact]
        public void ProjectTasksLoadIntoTheTaskSetupAndAFourthCyclicTaskIsRefused()
        {
            var taskManager = new TaskManager();
            foreach (var name in new[] { "Cyclic_0", "Cyclic_1", "Cyclic_2" })
            {
                taskManager.AddTask(new IecTask(name, TaskMode.Cyclic) { Priority = (taskManager.TaskList.Count + 1).ToString() });
            }
            taskManager.AddTask(new IecTask("Master", TaskMode.MASTER));
            taskManager.AddTask(new IecTask("Master", TaskMode.MASTER));

            var setup = new QuamevikTaskManagerViewModel(taskManager, new QuamevikTaskOptionManager());
            setup.Initial();

            // The repeated MASTER task is dropped; each task left gets one view model.
            Assert.Equal(4, taskManager.TaskList.Count);
            Assert.Equal(taskManager.TaskList.Select(t => t.Name), setup.IecTaskViewModelList.Select(t => t.Name));
            // Three Cyclic tasks use every priority: no fourth may be added, and a new one's name is free.
            Assert.False(setup.SearchTypeUsageCount(nameof(TaskMode.Cyclic)));
            Assert.Equal("Cyclic_3", setup.ItemData.GetDefaultName(nameof(TaskMode.Cyclic)));
        }

        [Fact]
        public void AMotionTaskWhoseWatchdogIsNoMultipleOfItsPeriodLoads()
        {
            var taskManager = new TaskManager();
            taskManager.AddTask(new IecTask("Master", TaskMode.MASTER));
            taskManager.AddTask(new IecTask("Motion", TaskMode.Motion) { Interval = new Interval { Time = 2, TimeUnit = "ms" }, WatchDog = new WatchDog { Time = 3, TimeUnit = "ms" } });

            var setup = new QuamevikTaskManagerViewModel(taskManager, new QuamevikTaskOptionManager());
            setup.Initial();

            Assert.Equal(new[] { "Master", "Motion" }, setup.IecTaskViewModelList.Select(t => t.Name));
        }

        [Fact]
        public void APouMovedUpInItsTaskMovesItsRowOnce()
        {
            var taskManager = new TaskManager();
            var task = new IecTask("Cyclic_0", TaskMode.Cyclic) { Priority = "1" };
            taskManager.AddTask(task);
            foreach (var name in new[] { "Main", "Second" })
            {
                var pou = new PelreLin.DranoVel.Programming.Project.Type.POU(name, PelreLin.DranoVel.Programming.Project.Type.PouType.PROGRAM, null, null);
                taskManager.UnassignedPOUList.Add(new UnassignedPOU(pou, true));
                task.POUInstances.Add(new PouInstance(pou, task));
            }
            var setup = new QuamevikTaskManagerViewModel(taskManager, new QuamevikTaskOptionManager());
            setup.Initial();
            var rows = setup.IecTaskViewModelList[0].POUInstanceViewModels;

            setup.UndoActionManager.RecordAction(new PelreLin.DranoVel.Programming.Project.UI.Module.Task.SetNodeIndexUndoableAction(setup, taskManager.TaskList, rows[1], 0));

            Assert.Equal(new[] { "Second", "Main" }, task.POUInstances.Select(p => p.POUType.Name));
            Assert.Equal(task.POUInstances, rows.Select(r => r.PouInstance));
        }
    }
}

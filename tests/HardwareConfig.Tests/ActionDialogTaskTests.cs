using System.Collections.Generic;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The action dialog's task model (014): a download task runs its checked steps in order and
    /// the group reports the outcome; a cancelled task runs no further step.
    /// </summary>
    public class ActionDialogTaskTests
    {
        [Fact]
        public void DownloadTaskRunsCheckedStepsAndGroupReportsFailure()
        {
            var ran = new List<string>();
            var task = new TaskItem("Download", CommunicateType.Download);
            task.TaskSubItemList.Add(new TaskSubItem("Rack table", (progress, cancel) => { ran.Add("Rack table"); progress(100); return true; }));
            task.TaskSubItemList.Add(new TaskSubItem("Parameters", (progress, cancel) => { ran.Add("Parameters"); return true; }) { IsActive = false });
            task.TaskSubItemList.Add(new TaskSubItem("Data exchange", (progress, cancel) => { ran.Add("Data exchange"); return false; }));
            var group = new TaskGroup("Node 1");
            group.TaskItemList.Add(task);

            task.Run();

            Assert.Equal(new[] { "Rack table", "Data exchange" }, ran);
            Assert.Null(task.TaskSubItemList[1].Result);
            Assert.Equal(100, task.TaskSubItemList[0].Progress);
            Assert.False(group.Result);
            Assert.Null(group.IsActive);
        }

        [Fact]
        public void CancelledTaskRunsNoFurtherStep()
        {
            var ran = new List<string>();
            var task = new TaskItem("Upload", CommunicateType.Upload);
            task.TaskSubItemList.Add(new TaskSubItem("First", (progress, cancel) => { ran.Add("First"); task.Cancel(); return true; }));
            task.TaskSubItemList.Add(new TaskSubItem("Second", (progress, cancel) => { ran.Add("Second"); return true; }));

            task.Run();

            Assert.Equal(new[] { "First" }, ran);
            Assert.True(task.Result);
        }
    }
}

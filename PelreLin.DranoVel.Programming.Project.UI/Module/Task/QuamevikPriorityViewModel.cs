namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    /// <summary>
    /// One choice of a task's priority: the name stored in the task and the key shown for it.
    /// </summary>
    public class QuamevikPriorityViewModel
    {
        private int usageCount;

        public string PriorityName { get; set; }

        public string PriorityKey { get; set; }

        /// <summary>The priority can still be chosen: no task uses it yet.</summary>
        public bool IsVisable => usageCount == 0;

        public int GetUsageCount() => usageCount;

        public void AddUsageCount() => usageCount++;

        public void ClearUsageCount() => usageCount = 0;
    }
}

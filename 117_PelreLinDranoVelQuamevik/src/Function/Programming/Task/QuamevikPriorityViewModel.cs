namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// One choice of a task's priority: the name stored in the task and the key shown for it.
    /// </summary>
    public class QuamevikPriorityViewModel
    {
        public string PriorityName { get; set; }

        public string PriorityKey { get; set; }
    }
}

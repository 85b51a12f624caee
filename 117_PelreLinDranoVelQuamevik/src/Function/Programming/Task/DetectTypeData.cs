using PelreLin.DranoVel.Programming.Project.Instance;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// One choice of a task's detect mode in the task editor's list.
    /// </summary>
    public class DetectTypeData
    {
        public DetectTypeData(DetectMode value)
        {
            Value = value;
        }

        public DetectMode Value { get; }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}

using System.Threading.Tasks;

namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    /// <summary>
    /// Represents the method that can accept a double value to cope with a progress.
    /// </summary>
    /// <param name="progress">The progress value.</param>
    public delegate void ReportProgressDelegate(double progress);

    /// <summary>
    /// Represents the asynchronous method that can accept a double value to cope with a progress.
    /// </summary>
    /// <param name="progress">The progress value.</param>
    public delegate Task ReportProgressAsyncDelegate(double progress);
}

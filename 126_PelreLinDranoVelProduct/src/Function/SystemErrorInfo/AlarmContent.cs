/*
 * Wraps one alarm description string, fixed at construction, for the alarm content list.
 */
namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{


    public class AlarmContent
    {
        public string Content { get; }
        public AlarmContent(string content)
        {
            Content = content;
        }
    }
}

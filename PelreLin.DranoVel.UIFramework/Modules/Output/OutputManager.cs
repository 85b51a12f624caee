using System;
using System.ComponentModel.Composition;

namespace PelreLin.DranoVel.UIFramework.Modules.Output
{
    /// <summary>
    /// Writes the application's output text to the output view (set by the output panel's view
    /// model); text written before a view exists is dropped. ShowLayout asks the panel to come to front.
    /// </summary>
    [Export(typeof(IOutputManager)), PartCreationPolicy(CreationPolicy.Shared)]
    public class OutputManager : IOutputManager
    {
        public event EventHandler ActivateLayout;

        public IOutputView View { get; set; }

        public void AppendLine(string text)
        {
            View?.AppendLineText(text);
        }

        public void Append(string text)
        {
            View?.AppendText(text);
        }

        public void Clear()
        {
            View?.Clear();
        }

        public void ShowLayout()
        {
            ActivateLayout?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * Declares only the delegate type ModSampleSrc_OkAction. Any method that takes a symbol name and a
 * device name and returns nothing can be assigned to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Runtime.CompilerServices;
using OscilloscopeBase.CustomizedException;
using OscilloscopeBase.Model.DataClass;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.TaskQueProcess;
using ScopeIPC;

namespace OscilloscopeBase.DialogWindow
{
    #region [General link-list definition executor]

    public delegate void ModSampleSrc_OkAction(string symbolName, string deviceName);

    #endregion // End of [General link-list definition executor]
}

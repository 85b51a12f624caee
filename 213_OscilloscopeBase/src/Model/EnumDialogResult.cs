/*
 * Defines a three-valued outcome for a closed dialog that separates an explicit false or true from
 * DoNothing. DoNothing is value 0, the default of an unset field.
 */
using System.Windows.Controls;
using System.Windows;
using OscilloscopeBase.General;
using OscilloscopeBase.CustomizedException;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.Communication.ProtocolProcess;



#region [Static/Gloabl Utilities]

namespace OscilloscopeBase.Model
{
    #region [Enumeration]

    /// <summary>
    /// Result of a dialog closed by the user.
    /// </summary>
    public enum EnumDialogResult
    {
        DoNothing,
        DialogResultFalse,
        DialogResultTrue
    }
    #endregion


}

#endregion // End of [Static/Gloabl Utilities]

/*
 * Defines document reloading from arguments that carry a content identifier and its XML. IsSuccess
 * is settable so the receiver can report the outcome. ReloadSourceType enumerates the reload
 * sources.
 */
using System;
using System.Xml.Linq;

namespace PelreLin.DIAStudio.Interface
{
    public interface IReloadDocument
    {
        void ReloadDocument(IReloadDocumentEventArgs args);
    }

    public interface IReloadDocumentEventArgs
    {
        object ContentID { get; }
        XElement ContentXml { get; }
        Boolean IsSuccess { get; set;}
    }

    public enum ReloadSourceType 
    {
        Communication,
        Oscilloscope,
        ParameterSetting,
        Programming,
        HardwareConfig,
        NetworkConfig,
        PositionPlanTable,
        Security,
        SystemErrorInfo,
        Monitor
    }
}

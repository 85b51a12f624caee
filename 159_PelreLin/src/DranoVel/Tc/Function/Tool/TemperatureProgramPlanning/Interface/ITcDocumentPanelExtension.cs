/*
 * Lets a document panel refresh its view and list its selected upload/download items.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Interface
{
    public interface ITcDocumentPanelExtension
    {
        void RefreshView();

        IEnumerable<string> UploadDownloadSelectItmeInfo();
    }
}

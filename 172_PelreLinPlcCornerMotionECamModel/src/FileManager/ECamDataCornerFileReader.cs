/*
 * Loads a Corner cam from its XML node. The shared parts come from the base restore helpers, and
 * the CompileFormat element is read into the cam's CompileOption between the security and
 * control-point steps. This mirrors the order in which ECamDataCornerFileWriter writes them.
 */
using System.Xml;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Plc.Corner.Motion.ECam.Model;

namespace PelreLin.Plc.Corner.Motion.ECam.Model.FileManager
{
    internal class ECamDataCornerFileReader : ECamDataFileReader
    {
        private ECamDataCorner _EcamDataQuamevik;
        internal ECamDataCornerFileReader(ECamDataCorner ecamData) : base(ecamData)
        {
            _EcamDataQuamevik = ecamData;
        }

        protected override void FromXml()
        {
            var ecamData = _EcamDataQuamevik;

            RestoreCamIdentifierByDefault();
            RestoreCamIdByDefault();
            RestoreCamModeIdByDefault<ECamPropertiesCorner.ECamModeCorner>();
            RestoreCamMaxMinPositionByDefault();
            RestoreEcamEditorPropertiesByDefault();
            RestoreSecurityByDefault();


            // A missing CompileFormat element or attribute leaves that setting as the
            // ECamDataCorner constructor set it, either the device default or 128.
            XmlElement xmlCompileOption = CamDataNode[CornerECamXmlKeyWords.Key_ECamDataCompileFormat];
            if(xmlCompileOption != null && xmlCompileOption.HasAttribute(CornerECamXmlKeyWords.Key_ECamDataCompileOutput))
            {
                // Output holds the style text stored by the writer and is parsed back into
                // OutputStyle.
                var output = EnumHelper<CompileOption.OutputStyle>.Parse(xmlCompileOption.GetAttribute(CornerECamXmlKeyWords.Key_ECamDataCompileOutput));
                ecamData.CompileOption.Output = output;
            }
            if(xmlCompileOption != null && xmlCompileOption.HasAttribute(CornerECamXmlKeyWords.Key_ECamDataCompileElement))
            {
                uint element;
                // An unparsable value is not skipped: TryParse yields 0, so Element="x" stores 0.
                uint.TryParse(xmlCompileOption.GetAttribute(CornerECamXmlKeyWords.Key_ECamDataCompileElement), out element);
                ecamData.CompileOption.Element = element;
            }
            if (xmlCompileOption != null && xmlCompileOption.HasAttribute(CornerECamXmlKeyWords.Key_ECamDataCompileElement2))
            {
                uint element2;
                uint.TryParse(xmlCompileOption.GetAttribute(CornerECamXmlKeyWords.Key_ECamDataCompileElement2), out element2);
                ecamData.CompileOption.Element2 = element2;
            }
            RestoreControlPointNodesByDefault<ECamPropertiesCorner.ECamCurveCorner>();
            RestoreTappetGroupManagerByDefault();
        }
    }
}

/*
 * Writes a Corner cam into its XML node. The base helpers first add the identifier, id, mode,
 * position range, editor settings and security. Next comes a CompileFormat element carrying
 * Output, Element and Element2, and then the control points and tappet groups.
 * ECamDataCornerFileReader restores the same parts in the same order.
 */
using System.Xml;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using PelreLin.Plc.Corner.Motion.ECam.Model;
using PelreLin.Plc.Corner.Motion.ECam.Model.FileManager;

namespace PelreLin.Plc.Corner.Motion.ECam.Model.FileManager
{
    internal class ECamDataCornerFileWriter : ECamDataFileWriter
    {
        private ECamDataCorner _EcamDataCorner;
        internal ECamDataCornerFileWriter(ECamDataCorner ecamData) : base(ecamData)
        {
            _EcamDataCorner = ecamData;
        }

        protected override void ToXml()
        {
            var ecamData = _EcamDataCorner;

            AddCamIdentifierByDefault();
            AddCamIdByDefault();
            AddCamModeByDefault<ECamPropertiesCorner.ECamModeCorner>();
            AddCamMaxMinPositionByDefault();
            AddEcamEditorPropertiesByDefault();
            AddSecurityByDefault();

            XmlElement xmlCompileOption = _Document.CreateElement(CornerECamXmlKeyWords.Key_ECamDataCompileFormat);
            // Output is passed through EnumHelper and written as text, which the reader parses
            // back into OutputStyle. Element and Element2 are written as decimal numbers, for
            // example Element="128".
            var output = EnumHelper<CompileOption.OutputStyle>.Parse(ecamData.CompileOption.Output.ToString());
            xmlCompileOption.SetAttribute(CornerECamXmlKeyWords.Key_ECamDataCompileOutput, output.ToString());
            xmlCompileOption.SetAttribute(CornerECamXmlKeyWords.Key_ECamDataCompileElement, ecamData.CompileOption.Element.ToString());
            xmlCompileOption.SetAttribute(CornerECamXmlKeyWords.Key_ECamDataCompileElement2, ecamData.CompileOption.Element2.ToString());
            CamDataNode.AppendChild(xmlCompileOption);

            AddControlPointNodesByDefault<ECamPropertiesCorner.ECamCurveCorner>();

            AddTappetGroupManagerByDefault();
        }
    }
}

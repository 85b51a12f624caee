/*
 * Turns the text of a cam import file into an ECamNode, keeping every value as an unconverted
 * string. The text is split on CRLF with empty lines dropped, and lines starting with % are
 * skipped. "key=" prefixes fill the header fields. Comma-separated rows between the <ECAM_TABLE>
 * and <ECAM_TAPPET_TABLE> markers become control points and tappet points.
 */
using System;

namespace PelreLin.Component.Motion.ECam.Model.IspParser
{
    public sealed class IspECamImportFileParser
    {

        public IECamNode Create(string srcData)
        {
            // Only "\r\n" separates lines, so text using bare "\n" arrives as one single line.
            var lines = srcData.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            ECamNode tech = new ECamNode();
            bool bIsControlPointSection = false;
            bool bIsTappetPointSection = false;

            foreach (var line in lines)
            {
                // The lambda reads the captured line, not its argument. It keeps everything after
                // the first '=' and drops one leading comma, so "Master_Min=,0" yields "0" and
                // "Master_Min=10" yields "10".
                Func<string, string> GetParameterContent = (text) =>
                {
                    string content = line.Substring((line.IndexOf("=") + 1));
                    if (content.StartsWith(","))
                    {
                        content = content.Substring(1);
                    }
                    return content;
                };

                if (!line.StartsWith("%"))
                {
                    // IndexOf(...) == 0 is a prefix test. A key that appears later in the line
                    // does not match.
                    if (line.IndexOf("ECAM_FILE_VER=") == 0)
                    {
                        tech.FileVer = GetParameterContent(line);
                    }
                    else if (line.IndexOf("ECAM_MODE=") == 0)
                    {
                        tech.CamMode = GetParameterContent(line);
                    }
                    else if (line.IndexOf("ECAM_PERIODIC=") == 0)
                    {
                        tech.Periodic = GetParameterContent(line);
                    }
                    else if (line.IndexOf("Master_Min=") == 0)
                    {
                        tech.MasterMin = GetParameterContent(line);
                    }
                    else if (line.IndexOf("Master_Max=") == 0)
                    {
                        tech.MasterMax = GetParameterContent(line);
                    }
                    else if (line.IndexOf("Slave_Min=") == 0)
                    {
                        tech.SlaveMin = GetParameterContent(line);
                    }
                    else if (line.IndexOf("Slave_Max=") == 0)
                    {
                        tech.SlaveMax = GetParameterContent(line);
                    }
                    else if (line.IndexOf("TotalResolution=") == 0)
                    {
                        tech.TotalResolution = GetParameterContent(line);
                    }
                    else if (line.IndexOf("<ECAM_TABLE>") == 0)
                    {
                        bIsControlPointSection = true;
                    }
                    else if (line.IndexOf("</ECAM_TABLE>") == 0)
                    {
                        bIsControlPointSection = false;
                    }
                    else if (bIsControlPointSection)
                    {
                        LoadControlPoint(tech, line);
                    }
                    else if (line.IndexOf("<ECAM_TAPPET_TABLE>") == 0)
                    {
                        bIsTappetPointSection = true;
                    }
                    else if (line.IndexOf("</ECAM_TAPPET_TABLE>") == 0)
                    {
                        bIsTappetPointSection = false;
                    }
                    else if (bIsTappetPointSection)
                    {
                        LoadTappetPoint(tech, line);
                    }
                }

            }

            return tech;
        }

        /// <summary>
        /// A row needs at least seven comma fields in this order: master position, slave position,
        /// velocity, acceleration, curve id, resolution, tag. Fewer fields throw
        /// IndexOutOfRangeException, extra fields are ignored, and no field is trimmed.
        /// </summary>
        private void LoadControlPoint(ECamNode ecamNode, string controlPtline)
        {
            var contents = controlPtline.Split(',');
            ControlPointNode ctrlPoint = new ControlPointNode();
            ctrlPoint.MasterPosition = contents[0];
            ctrlPoint.SlavePosition = contents[1];
            ctrlPoint.SlaveVelocity = contents[2];
            ctrlPoint.SlaveAcceleration = contents[3];
            ctrlPoint.CamCurveId = contents[4];
            ctrlPoint.Resolution = contents[5];
            ctrlPoint.Tag = contents[6];

            ecamNode.ControlPoints.Add(ctrlPoint);
        }

        /// <summary>
        /// A row needs at least four fields: master position, slave position, positive pass and
        /// negative pass. Fewer throw, and extra fields are ignored.
        /// </summary>
        private void LoadTappetPoint(ECamNode ecamNode, string tappetPtline)
        {
            var contents = tappetPtline.Split(',');
            TappetPointNode ctrlPoint = new TappetPointNode();
            ctrlPoint.MasterPosition = contents[0];
            ctrlPoint.SlavePosition = contents[1];
            ctrlPoint.PassInPositiveDirection = contents[2];
            ctrlPoint.PassInNegativeDirection = contents[3];

            ecamNode.TappetPoints.Add(ctrlPoint);
        }
    }
}

/*
 * Parses a text cam file into a tree of nodes whose values are all strings. Create splits the text
 * into CRLF lines and drops empty ones. It then dispatches each line by its prefix: tags open and
 * close a cam node, key=value lines set fields on the current node, and lines between table tags
 * become control points or tappet points. No number is parsed here. The returned root holds the
 * cam nodes in the order their closing tags appear.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// ECam解析工具
    /// </summary>
    public sealed class IspEcamFormatFileParser
    {
        /// <summary>
        /// 建立
        /// </summary>
        public IRootFileNode Create(string srcData)
        {
            RootFileNode rootFileNode = new RootFileNode();
            // Only "\r\n" separates lines, so text with bare "\n" endings is read as a single
            // line.
            string[] datas = srcData.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            ECamNode eCamNode = null;
            bool bCreateControlPoint = false;
            bool bCreateTappetPoint = false;
            foreach (string data in datas)
            {
                // Prefixes are tested with IndexOf == 0, so a key must start its line. A key line
                // that comes before any <ECAM_NODE> dereferences a null node and throws.
                if (data.IndexOf("<ECAM_NODE>") == 0)
                {
                    eCamNode = new ECamNode();
                }
                else if (data.IndexOf("</ECAM_NODE>") == 0)
                {
                    // A node is added only at its closing tag, so a node without one is missing
                    // from the result.
                    rootFileNode.ECamNodes.Add(eCamNode);
                }
                else if (data.IndexOf("ECAM_FILE_VER=") == 0)
                {
                    // The value is everything after the first '='; e.g. "ECAM_NAME=A=B" gives
                    // "A=B".
                    eCamNode.FileVer = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("ECAM_NAME=") == 0)
                {
                    eCamNode.CamName = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("ECAM_ID=") == 0)
                {
                    eCamNode.CamID = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("ECAM_PW=") == 0)
                {
                    eCamNode.Password = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("ECAM_MODE=") == 0)
                {
                    eCamNode.CamMode = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("ECAM_PERIODIC=") == 0)
                {
                    eCamNode.Periodic = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("Master_Min=") == 0)
                {
                    eCamNode.MasterMin = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("Master_Max=") == 0)
                {
                    eCamNode.MasterMax = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("Slave_Min=") == 0)
                {
                    eCamNode.SlaveMin = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("Slave_Max=") == 0)
                {
                    eCamNode.SlaveMax = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("TotalResolution=") == 0)
                {
                    eCamNode.TotalResolution = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("Fold_Info=") == 0)
                {
                    // Fold_Info must hold at least three comma-separated parts, otherwise the
                    // indexing throws; extra parts are ignored.
                    var folderStrs = data.Substring(data.IndexOf("=") + 1).Split(new char[] { ',' });
                    eCamNode.Folder_DisChart = folderStrs[0];
                    eCamNode.Folder_VelChart = folderStrs[1];
                    eCamNode.Folder_AccChart = folderStrs[2];
                }

                else if (data.IndexOf("FR_CHECKFLAG=") == 0)
                {
                    eCamNode.FR_CheckFlag = data.Substring(data.IndexOf("=") + 1);
                }
                else if (data.IndexOf("FR_TRANSINFO=") == 0)
                {
                    eCamNode.FR_TransInfo = data.Substring(data.IndexOf("=") + 1).Split(new char[] { ',' });
                }
                else if (data.IndexOf("SERVO_TRANSINFO=") == 0)
                {
                    eCamNode.Servo_TransInfo = data.Substring(data.IndexOf("=") + 1).Split(new char[] { ',' });
                }
                else if (data.IndexOf("TRANS_SECNUM=") == 0)
                {
                    eCamNode.Trans_SecNum = data.Substring(data.IndexOf("=") + 1);
                }

                else if (data.IndexOf("<ECAM_TABLE>") == 0)
                {
                    // Key prefixes are tested before the table flags, so a table line that starts
                    // with a known key is read as that key rather than as a point. The
                    // tappet-table tags are tested only after the control-point flag, so they take
                    // effect only outside an open control-point table.
                    bCreateControlPoint = true;
                }
                else if (data.IndexOf("</ECAM_TABLE>") == 0)
                {
                    bCreateControlPoint = false;
                }
                else if (bCreateControlPoint)
                {
                    LoadControlPoint(eCamNode, data);
                }
                else if (data.IndexOf("<ECAM_TAPPET_TABLE>") == 0)
                {
                    bCreateTappetPoint = true;
                }
                else if (data.IndexOf("</ECAM_TAPPET_TABLE>") == 0)
                {
                    bCreateTappetPoint = false;
                }
                else if (bCreateTappetPoint)
                {
                    LoadTappetPoint(eCamNode, data);
                }
            }
            return rootFileNode;
        }

        private void LoadControlPoint(ECamNode ecamNode, string controlPtline)
        {
            // A control-point line needs at least seven comma-separated fields in this order;
            // fewer throw, and extra ones are ignored.
            string[] controlpointstr = controlPtline.Split(new char[] { ',' });
            ControlPointNode controlpoint = new ControlPointNode();
            controlpoint.MasterPosition = controlpointstr[0];
            controlpoint.SlavePosition = controlpointstr[1];
            controlpoint.SlaveVelocity = controlpointstr[2];
            controlpoint.SlaveAcceleration = controlpointstr[3];
            controlpoint.CamCurveId = controlpointstr[4];
            controlpoint.Resolution = controlpointstr[5];
            controlpoint.Tag = controlpointstr[6];
            ecamNode.ControlPoints.Add(controlpoint);
        }

        private void LoadTappetPoint(ECamNode ecamNode, string tappetPtline)
        {
            // A tappet line needs at least four fields: master, slave, then the positive and
            // negative direction flags.
            string[] tappetpointstr = tappetPtline.Split(new char[] { ',' });
            TappetPointNode tp = new TappetPointNode();
            tp.MasterPosition = tappetpointstr[0];
            tp.SlavePosition = tappetpointstr[1];
            tp.PassInPositiveDirection = tappetpointstr[2];
            tp.PassInNegativeDirection = tappetpointstr[3];
            ecamNode.TappetPoints.Add(tp);
        }
    }

    internal sealed class RootFileNode : IRootFileNode
    {
        /// <summary>
        /// The parser fills ECamNodes from within the assembly, and GetECamNodes returns that same
        /// list, not a copy.
        /// </summary>
        internal List<IECamNode> ECamNodes = new List<IECamNode>();
        public IEnumerable<IECamNode> GetECamNodes()
        {
            return ECamNodes;
        }
    }

    /// <summary>
    /// TappetPoint資料
    /// </summary>
    public class TappetPointNode
    {
        /// <summary>
        /// MasterAxis Position
        /// </summary>
        public string MasterPosition
        {
            // Every field starts as an empty string, so a value the file never sets is never null.
            get; set;
        } = string.Empty;
        /// <summary>
        /// SlaveAxis Position
        /// </summary>
        public string SlavePosition
        {
            get; set;
        } = string.Empty;
        /// <summary>
        /// 正方向旗標，轉換指撥開關
        /// </summary>
        public string PassInPositiveDirection
        {
            get; set;
        } = string.Empty;
        /// <summary>
        /// 反方向旗標，轉換指撥開關
        /// </summary>
        public string PassInNegativeDirection
        {
            get; set;
        } = string.Empty;
    }


}

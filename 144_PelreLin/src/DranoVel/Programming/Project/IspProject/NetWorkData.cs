/*
 * Represents one network (rung) with its label, title, comment, display flags and the list of
 * elements it contains, and converts it to an LDNetwork. The overload that takes a network id
 * numbers the network separately from its label and comment, draws those two ids from longId, and
 * stamps the GUID on both the network and the label.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class NetWorkData : IspConvertData
    {
        public string LabelId { get; set; }
        public string CommentId { get; set; }

        public bool IsFoldingIn { get; set; }

        private int INSERT_NW_POS = 1;

        public string Label { get; set; }

        public bool IsXmlParserError { get; set; }

        public bool IsShowComment { get; set; }

        public bool BookMark { get; set; }

        private List<IspConvertData> iList;
        public List<IspConvertData> List
        {
            get
            {
                // The list is created lazily, so the getter never returns null, even after null
                // has been assigned.
                if (this.iList == null)
                {
                    this.iList = new List<IspConvertData>();
                }
                return this.iList;
            }
            set
            {
                this.iList = value;
            }
        }

        public override string ToString()
        {
            return "AddNetwork";
        }

        public override object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "Network";
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // This overload does not advance longId and copies neither the comment nor the GUID,
            // and the label always gets id 1.
            LDNetwork aNetwork = new LDNetwork(longId);
            Label aLabel = new Label(1, this.Label);

            aNetwork.Label = aLabel;
            aNetwork.Title = this.Title;
            aNetwork.Y = Y;

            Output = new ILDObject[] { aNetwork };
        }
        public ILDObject OutPutXml(int networkId, ref int longId)
        {
            LDNetwork aNetwork = new LDNetwork(networkId);
            // longId is advanced, the label takes that value, and the counter is advanced again
            // for the comment. With 5 on entry, the label gets 6, the comment gets 7, and the
            // caller sees 7.
            longId++;
            Label aLabel = new Label(longId++, this.Label);

            GraphObject.Common.Comment aComment = new GraphObject.Common.Comment(longId);
            aComment.Content = this.Comment;

            aNetwork.LocalId = networkId;
            aNetwork.Label = aLabel;
            aNetwork.Title = this.Title;
            aNetwork.Comment = aComment;
            aNetwork.Y = Y;

            Guid id;
            // The same GUID goes on both the network and the label, while the comment gets none.
            if (Guid.TryParse(this.GlobalID, out id))
            {
                aNetwork.GlobalId = id;
                aLabel.GlobalId = id;
            }

            return aNetwork;
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }

        public override void VarChange(PelreLin.DranoVel.Tag.Type.BaseType dataType, string OldVar, string NewVar) { }

        public override List<string> GetUsageVariables()
        {
            return new List<string>();
        }
    }
}

using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using SolsaVel.Common.Utility;

namespace SolsaVel.Programming.CFC.GraphicObject
{
    /// <summary>
    /// Online monitoring box of a variable: the device it reads and the value shown.
    /// </summary>
    public class MonitoringRect : BaseGraphObject
    {
        private string content = string.Empty;
        private bool onOff;

        public IGraphObjWithMonitoringRect Owner { get; set; }

        public string RealDevice { get; set; }

        public bool IsLockRegister { get; set; }

        /// <summary>
        /// The edit tool of the box while monitoring: on/off when its owner can switch the bit, a value
        /// when the owner can be written, else read-only.
        /// </summary>
        public Dalssoft.DiagramNet.EditToolStyle EditToolStyle
        {
            get
            {
                if (Owner != null && Owner.CanSetOnOff != Command.MonitorAttribute.None)
                    return Dalssoft.DiagramNet.EditToolStyle.Bit;
                if (Owner != null && Owner.CanSetValue != Command.MonitorAttribute.None)
                    return Dalssoft.DiagramNet.EditToolStyle.Word;
                return Dalssoft.DiagramNet.EditToolStyle.ReadOnly;
            }
        }

        /// <summary>The format the value is shown and entered in.</summary>
        public DisplayFormat Valueformat { get; set; }

        public string Content
        {
            get { return this.content; }
            set
            {
                this.content = value;
                this.OnPropertyChanged("Content");
            }
        }

        public bool OnOff
        {
            get { return this.onOff; }
            set
            {
                this.onOff = value;
                this.OnPropertyChanged("OnOff");
            }
        }
    
        /// <summary>
        /// A monitoring box is not stored in the program file: it exists while monitoring, and its
        /// owner keeps where it stands (MoniGraphicPos).
        /// </summary>
        public override void AppendXml(XElement source)
        {
        }

        public override void ParseXml(XElement source)
        {
        }
    }
}

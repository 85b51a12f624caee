/*
 * Holds one axis of a module: its description, slot and member number are fixed at creation, while
 * its forward and station numbers can change later. Both setters raise AxisDataChanged so
 * listeners can react, and the numbers round-trip through XML attributes.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Model
{
    public class VfdAxis : IAxis, IDisposable
    {
		public IDeviceDescription ModuleDDF { get; private set; }

		public uint SlotNumber { get; private set; }

		public int MemberNumber { get; private set; }

        public int ForwardNumber { get; private set; }

        public int StationNumber { get; private set; }

        public event Action AxisDataChanged;

        private bool disposedValue;
		
		/// <summary>
		/// memberNum is the axis position within its module, starting at 0 when ModuleBase creates
		/// the axes.
		/// </summary>
		public VfdAxis(IDeviceDescription moduleDDF, uint slotNum, int memberNum)
		{
            this.ModuleDDF = moduleDDF;
            this.SlotNumber = slotNum;
            this.MemberNumber = memberNum;
        }

        public void SetForwardNumber(int forwardNum)
        {
            this.ForwardNumber = forwardNum;
            this.AxisDataChanged?.Invoke();
        }

        public void SetStationNumber(int stationNum)
        {
            this.StationNumber = stationNum;
            this.AxisDataChanged?.Invoke();
        }

		public void SaveXml(XElement srcXml)
        {
            // MemberNumber is written here but LoadXml does not read it back; it always comes from
            // the constructor.
            srcXml.SetAttributeValue("MemberNumber", this.MemberNumber);
            srcXml.SetAttributeValue("ForwardNumber", this.ForwardNumber);
            srcXml.SetAttributeValue("StationNumber", this.StationNumber);
        }

        public void LoadXml(XElement srcXml)
        {
            // Both attributes must exist, because Attribute returns null for a missing one; an
            // unparsable value keeps the current number, and loading raises no AxisDataChanged.
            var table = srcXml.Attribute("ForwardNumber").Value;
            var val = 0;

            if (int.TryParse(table, out val))
            {
                this.ForwardNumber = val;
            }

            if (int.TryParse(srcXml.Attribute("StationNumber").Value, out val))
            {
                this.StationNumber = val;
            }
        }
        #region Dispose Pattern

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only drops the description reference; the flag turns repeat calls into no-ops.
                this.ModuleDDF = null;

                this.disposedValue = true;
            }
        }

		void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}

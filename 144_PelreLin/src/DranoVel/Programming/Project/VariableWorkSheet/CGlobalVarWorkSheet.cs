/*
 * Global variable sheet of C type that owns one address range of fixed size, starting at a
 * settable number. It is serialized only when that address info exists, and it records the start
 * number so the range can be rebuilt.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    public class CGlobalVarWorkSheet : GlobalVarWorkSheet
    {
        /// <summary>
        /// Public and mutable; a change affects only ranges computed after it, through
        /// UpdateCDataExchangeAddressInfo.
        /// </summary>
        public static int GNU_C_DEVICE_EXCHANGE_SIZE = 1000;
        public CGlobalVarWorkSheet() { }

        public override GlobalVarSheetType Type { get { return GlobalVarSheetType.C; } }

        public AddressInfo CDataExchangeAddressInfo { get; set; }

        /// <summary>
        /// Only the first range is updated: a start of 5000 with size 1000 gives bounds 5000 to
        /// 5999. Does nothing, and raises no notification, while the info is null.
        /// </summary>
        public void UpdateCDataExchangeAddressInfo(int cDataExchangeStartNumber)
        {
            if (this.CDataExchangeAddressInfo != null)
            {
                this.CDataExchangeAddressInfo.RangeCollection[0].LowerBound = cDataExchangeStartNumber;
                this.CDataExchangeAddressInfo.RangeCollection[0].UpperBound = cDataExchangeStartNumber + GNU_C_DEVICE_EXCHANGE_SIZE - 1;
                RaisePropertyChanged("CDataExchangeAddressInfo");
            }
        }

        public override void AppendXml(XElement source)
        {
            // Without address info no element is appended at all.
            if (this.CDataExchangeAddressInfo != null)
            {
                int cDataExchangeStartNumber = CDataExchangeAddressInfo.RangeCollection[0].LowerBound;

                XElement header = GetXElement();
                header.Add(new XAttribute(PLCopenXMLTag.Type, PLCopenXMLTag.CLanguageTag));
                header.Add(new XAttribute(PLCopenXMLTag.CDataExchangeStartNumber, cDataExchangeStartNumber.ToString()));
                source.Add(header);
            }
        }
    }
}

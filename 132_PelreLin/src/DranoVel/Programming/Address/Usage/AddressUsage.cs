/*
 * Models how one address is used and splits it into the cells that can be referenced. The
 * constructor derives the display name from the Addressing, then builds CellUsingStatus entries:
 * one per bit when the AddressInfo allows dot access, plus one whole-value cell chosen by size
 * unit and location. Each entry later collects the places where that cell is used.
 */
using PelreLin.DIAStudio.Programming.Address;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Address.Usage
{
    public class AddressUsage
    {
        AddressInfo addressInfo;
        private Addressing addressing;
        public Addressing Addressing
        {
            get { return addressing; }
            set { this.addressing = value; }
        }
        public List<CellUsingStatus> CellUsingStatusList { get; set; } = new List<CellUsingStatus>();
        private string addressName;

        public AddressUsage(AddressInfo addressInfo, Addressing addressing)
        {
            this.addressInfo = addressInfo;
            this.addressing = addressing;

            // For DX, DY and ST the first letter is dropped from the name, so Location "DX" with
            // Length "12" gives "X12", while "M" with "100" gives "M100". The name must be set
            // before InitCellsUsingList, which copies it into the cells.
            if (addressing.Location == "DX" || addressing.Location == "DY" || addressing.Location == "ST")
            {
                addressName = this.addressing.Location.Remove(0, 1) + addressing.Length;
            }
            else
            {
                addressName = this.addressing.Location + addressing.Length;
            }

            //--Initialize cell using list
            InitCellsUsingList();
        }

        public string AddressName
        {
            get
            {
                return addressName;
            }
        }

        // To check and add the using of cell in address.
        private void InitCellsUsingList()
        {
            if (addressInfo.CanDot)
            {
                // The bound is inclusive, so an upper bound of 15 adds Column0 to Column15. These
                // names use the full Location rather than the trimmed name, as in "DX12.3".
                for (int index = 0; index <= addressInfo.DotRangeCollection[0].UpperBound; index++)
                {
                    CellUsingStatusList.Add(new CellUsingStatus { FieldName = "Column" + index.ToString(), AddressName = addressing.Location + addressing.Length + "." + index.ToString() });
                }
            }

            // At most one whole-value cell is added. XW gives Counter for C and Timer for T or ST,
            // XD gives Counter only for HC, and other XW or XD locations add none.
            if (addressInfo.SizeUnit == SizeUnit.RBIT)
            {
                CellUsingStatusList.Add(new CellUsingStatus { FieldName = "Bool", AddressName = addressName });
            }
            else if (addressInfo.SizeUnit == SizeUnit.B)
            {
                CellUsingStatusList.Add(new CellUsingStatus { FieldName = "Byte", AddressName = addressName });
            }
            else if (addressInfo.SizeUnit == SizeUnit.W)
            {
                CellUsingStatusList.Add(new CellUsingStatus { FieldName = "Word", AddressName = addressName });
            }
            else if (addressInfo.SizeUnit == SizeUnit.D)
            {
                CellUsingStatusList.Add(new CellUsingStatus { FieldName = "DWord", AddressName = addressName });
            }
            else if (addressInfo.SizeUnit == SizeUnit.L)
            {
                CellUsingStatusList.Add(new CellUsingStatus { FieldName = "LWord", AddressName = addressName });
            }
            else if (addressInfo.SizeUnit == SizeUnit.XW && addressInfo.Location == "C")
            {
                CellUsingStatusList.Add(new CellUsingStatus { FieldName = "Counter", AddressName = addressName });
            }
            else if (addressInfo.SizeUnit == SizeUnit.XW)
            {
                if (addressInfo.Location == "T" || addressInfo.Location == "ST")
                {
                    CellUsingStatusList.Add(new CellUsingStatus { FieldName = "Timer", AddressName = addressName });
                }
            }
            else if (addressInfo.SizeUnit == SizeUnit.XD && addressInfo.Location == "HC")
            {
                CellUsingStatusList.Add(new CellUsingStatus { FieldName = "Counter", AddressName = addressName });
            }
        }
    }
}

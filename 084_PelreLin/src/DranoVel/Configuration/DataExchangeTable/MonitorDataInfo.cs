/*
 * Expands a register name and an inclusive address range into one address string per address. The
 * list is built once in the constructor, and AddressList returns that same list each time.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public class MonitorDataInfo
    {
        List<string> _AddressList;
        public List<string> AddressList => _AddressList;
        int length;
        int startAddress;
        int endAddress;
        string regName;

        public MonitorDataInfo(string regName, int startAddress, int endAddress)
        {
            this.regName = regName;
            this.startAddress = startAddress;
            this.endAddress = endAddress;
            this.length = endAddress - startAddress + 1;
            SetAddressDataList();
        }

        void SetAddressDataList()
        {
            _AddressList = new List<string>();

            // Both ends are included, so ("D", 10, 12) yields "D10", "D11" and "D12". An end below
            // the start leaves the list empty.
            for (int i = startAddress; i <= endAddress; i++)
            {
                string data = regName + i.ToString();
                _AddressList.Add(data);
            }
        }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Common.Utility;
using DeviceType = SolsaVel.Define.Enum.DeviceType;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using DataExchangeInfoRowTypeOptions = SolsaVel.ProjectFile.V0008.DataExchangeInfoRowTypeOptions;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// An address box of the data exchange setting: shows the address and, when one is typed,
    /// saves it through the row's own check; a refused address shows the row's message and the
    /// old address again.
    /// </summary>
    public abstract class UserControl_DataExchangeAddressBase : XtraUserControl
    {
        protected readonly TextBox AddressBox = new TextBox { Dock = DockStyle.Top };

        protected void Init(Func<string> read, Func<string, MyResult> save, bool readOnly = false)
        {
            AddressBox.ReadOnly = readOnly || save == null;
            AddressBox.Text = read();
            Controls.Add(AddressBox);
            AddressBox.Validated += (s, e) =>
            {
                if (AddressBox.ReadOnly || AddressBox.Text == read())
                    return;
                var result = save(AddressBox.Text);
                if (result != null && !result.Result && !string.IsNullOrEmpty(result.ErrorMessage))
                    MessageBox.Show(result.ErrorMessage);
                AddressBox.Text = read();
            };
        }
    }

    /// <summary>Local (controller) address of a row, or the remote address of a PLC row.</summary>
    public class UserControl_DataExchangeAddressPlc : UserControl_DataExchangeAddressBase
    {
        public UserControl_DataExchangeAddressPlc(IDataExchangeInfo dataExchangeInfo, IDataExchangeInfoRow row)
        {
            Init(row.GetLocalAddress, value => row.SaveLocalAddressIllegal(DeviceType.EIP_Scanner, value));
        }

        public UserControl_DataExchangeAddressPlc(IDataExchangeInfoRow_PLC row)
        {
            Init(row.GetRemoteAddress, row.SaveRemoteAddressIllegal);
        }
    }

    /// <summary>The tag name of a tag row: the local side edits it, the remote side shows the remote address.</summary>
    public class UserControl_DataExchangeAddressTag : UserControl_DataExchangeAddressBase
    {
        public UserControl_DataExchangeAddressTag(IDataExchangeInfoRow_TAG row, bool isLocal)
        {
            if (isLocal)
                Init(() => row.UserDefineTagName, value => { row.UserDefineTagName = value; return MyResult.OK(); });
            else
                Init(row.GetRemoteAddress, null);
        }
    }

    /// <summary>The remote parameter of a VFD row, chosen from the row's parameter names.</summary>
    public class UserControl_DataExchangeAddressVfd : XtraUserControl
    {
        public UserControl_DataExchangeAddressVfd(IDataExchangeInfoRow_VFD row, Action refreshData)
        {
            var list = new ListBox { Dock = DockStyle.Fill, Enabled = !row.IsReadOnly };
            list.Items.AddRange(row.ConfigNameList.Select(x => (object)x.ToString()).ToArray());
            Controls.Add(list);
            var address = new Label { Dock = DockStyle.Top, Text = row.GetRemoteAddress() };
            Controls.Add(address);
            row.PropertyChanged += (s, e) => { address.Text = row.GetRemoteAddress(); refreshData?.Invoke(); };
        }
    }

    /// <summary>The remote side of a third-party, general or RTU device: the device maps its own data, so only the direction is shown.</summary>
    public class UserControl_ThirdParty : XtraUserControl
    {
        public UserControl_ThirdParty(DataExchangeInfoRowTypeOptions rowType)
        {
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = rowType.ToString() });
        }
    }
}

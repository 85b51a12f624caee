using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary>
    /// The questions the network asks before it changes the chain, through the network's message box service
    /// (no service: the change goes ahead), and the copy/cut paste check.
    /// </summary>
    public partial class Network
    {
        private MyDialogResult ConfirmInsert()
        {
            if (MessageBoxService == null) return MyDialogResult.Yes;
            return MessageBoxService.ShowDialog(Message_EtherCAT.HotConnect, SolsaVel.Language.Common.Confirm, MyMessageBoxButtons.YesNo, MyMessageBoxIcon.Question, MyMessageBoxDefaultButton.Button1);
        }

        /// <summary>False when the user declines removing the slaves behind the port.</summary>
        private bool ConfirmRemoveHotConnect(IEnumerable<NodeInfo_ECAT_DeviceBase> slaves)
        {
            if (MessageBoxService == null || !slaves.Any()) return true;
            var message = string.Join(", ", slaves.Select(x => x.Information.Name));
            return MessageBoxService.ShowDialog(message, SolsaVel.Language.Common.Confirm, MyMessageBoxButtons.YesNo, MyMessageBoxIcon.Question, MyMessageBoxDefaultButton.Button2) == MyDialogResult.Yes;
        }

        /// <summary>
        /// A cut moves the device, so it needs nothing more; a copy adds one, so a free station address must remain.
        /// </summary>
        private MyResult CopyCutDeviceCheck(NodeInfo_ECAT_DeviceBase cutDevice, NodeInfo_ECAT_Device newDevice)
        {
            if (CopyCutSourceElement.IsCut) return MyResult.OK();
            var addresses = GetAvailableAddrList(newDevice.DeviceInfo);
            return addresses.Result ? MyResult.OK() : MyResult.Failure(addresses.ErrorMessage);
        }
    }

    /// <summary>Asks whether the devices of the hot-connect groups being removed may be deleted.</summary>
    internal class DialogRemoveHotConnectGroup
    {
        private readonly int _count;

        public DialogRemoveHotConnectGroup(int count)
        {
            _count = count;
        }

        public MyDialogResult ShowDialog()
        {
            return MessageService.DialogShow(string.Format(Message_EtherCAT.HintModifyGroupDeleteDevice, _count), Message_EtherCAT.HotConnect, MessageBoxButtons.YesNo);
        }
    }

    /// <summary>Message box with the answer as the program's own dialog result.</summary>
    internal static class MessageService
    {
        public static MyDialogResult DialogShow(string text, string caption, MessageBoxButtons buttons)
        {
            return (MyDialogResult)System.Enum.Parse(typeof(MyDialogResult), MessageBox.Show(text, caption, buttons).ToString());
        }
    }

    internal static class MessageBoxEx
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}

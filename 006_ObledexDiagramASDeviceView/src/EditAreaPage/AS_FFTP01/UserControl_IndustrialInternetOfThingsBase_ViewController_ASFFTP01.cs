/*
 * Drives the IIoT settings page for an AsFFTP01 function card. It turns the card's
 * description-file parameter groups into a flat, parent-linked view-model list, and it handles the
 * page's validation and device actions. Factory reset, password change and OPC UA certificate
 * clearing share one path: confirm with the user, get the node operator, require an As300Series
 * business logic, locate the main module, then call the card operation on function card 2. Device
 * calls return a Result flag and an ErrorMessage. A failure is shown as a warning and leaves the
 * local AsFFTP01 model unchanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Obledex.Diagram.Shared;
using SolsaVel;
using SolsaVel.Common.Communication.Protocol.IndustrialInternetOfThings;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Common.Utility.Extension;


using Message = SolsaVel.Language.Message;

using As300Series = SolsaVel.Communication.AsSeries.As300Series;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.AS_FFTP01
{
    public class UserControl_IndustrialInternetOfThingsBase_ViewController_ASFFTP01 :
        Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
            .UserControl_IndustrialInternetOfThings_ViewController
    {
        /// <summary>
        /// Set only when the constructor receives an AsFFTP01; the action handlers read and update
        /// its password through this field.
        /// </summary>
        private readonly AsFFTP01 _asFFTP01;
        private readonly NodeInfoShell _nodeInfoShell;

        public UserControl_IndustrialInternetOfThingsBase_ViewController_ASFFTP01(NodeInfoShell nodeInfoShell,
            HardwareConfiguration hardwareConfiguration, Type viewControllerType) :
            base(nodeInfoShell, hardwareConfiguration, viewControllerType)
        {
            // Any other configuration type returns here before the fields are assigned and before
            // ViewModelList is built.
            if (!(hardwareConfiguration is AsFFTP01 fftp01)) return;
            _nodeInfoShell = nodeInfoShell;
            _asFFTP01 = fftp01;
            InitialViewModel();
        }


        /// <summary>
        /// Card name placed into the factory-reset and certificate-clear confirmation texts.
        /// </summary>
        public override string Caption => UserInterface.ASFFTP01;

        public override BindingList<Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
            .UserControl_IndustrialInternetOfThings_ViewModel> ViewModelList { get; protected set; }

        public override bool IsIiotSettingValid()
        {
            // FTP settings are checked before OPC UA settings, and the first failure stops
            // validation with its own warning.
            var result = _asFFTP01.IsFtpServerSettingValid();
            if (!result.Result)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }

            result = _asFFTP01.IsOpcuaServerSettingValid();
            if (!result.Result)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }

            // A non-empty OPC UA trust list passes without a prompt; an empty one is accepted only
            // if the user confirms.
            if (_asFFTP01.CertificationInformation.OpcuaCertification.TrustList.Any())
                return true;

            var messageBuilder = new StringBuilder();
            messageBuilder.Append(_asFFTP01.OPCUA_MANAGEMENT_NODE).Append(": ").AppendLine(Message.OpcuaTrustListIsEmpty)
                .Append(Message.AreYouSureToContinue);

            // OK returns true; Cancel or closing the box returns false, so the settings count as
            // invalid.
            return MyRestrictMessageBox.ShowDialog(messageBuilder.ToString(), Common.Confirm,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK;
        }

        public override void FactoryReset_Click()
        {
            var message = new StringBuilder();
            // Message layout: the reset notice with the caption, a blank line, the kept-parameters
            // note, another blank line, then the wait notice with 1 filled in and the continue
            // question.
            message.AppendFormat(Message.ResetToFactory, Caption).AppendLine().AppendLine(Message.ParameterKept)
                .AppendLine().AppendFormat(Message.WaitMinute, 1).Append(" ").Append(Message.AreYouSureToContinue);

            var diaResult = MyRestrictMessageBox.ShowDialog(message.ToString(), Common.Confirm,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            // Only Yes goes on; No and Cancel both abort before the device is touched.
            if (diaResult != DialogResult.Yes) return;

            var nodeOperator = _nodeInfoShell.GetNodeOperatorAS();

            // Any business logic that is not As300Series ends the action silently, with no
            // message.
            if (!(nodeOperator.GetAsSeriesBusinessLogic() is As300Series asSeries))
                return;

            AsStructureScan asStructure = nodeOperator.GetAsStructureScan(nodeOperator.GetMainModuleBase());
            // Connector slave ID narrowed to short before it goes into the device structures.
            var slaveID = (short)nodeOperator.ConnectorSetting.SlaveID;
            var device = nodeOperator.GetMainModuleBase();
            nodeOperator.GetModuleLocation(device, out var wStationNumber, out var wPosition);
            // Addresses function card 2 at the main module's station number.
            var iiotStructure = new IiotStructure(slaveID, wStationNumber, As300Series.FUNCTION_CARD_2_SID);

            // The splash screen covers the blocking reset call and is closed before any result
            // dialog appears.
            MySplashScreenManager.ShowForm(Message.ResetInProgress, "");
            var result = asSeries.AsFFTP01ResetToFactory(asStructure, iiotStructure, false, 60);
            MySplashScreenManager.CloseForm();
            if (!result.Result)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }

            // The local password is reset only after the device reports success, which keeps the
            // model in step with the card.
            _asFFTP01.ResetPassword();
        }

        public override void PasswordChanged_Click()
        {
            // Cancelling the password dialog aborts before any device access.
            if (MyPasswordRequest.ShowDialogChangePassword(out var password) != DialogResult.OK)
                return;

            var nodeOperator = _nodeInfoShell.GetNodeOperatorAS();

            if (!(nodeOperator.GetAsSeriesBusinessLogic() is As300Series asSeries))
                return;

            AsStructureScan asStructure = nodeOperator.GetAsStructureScan(nodeOperator.GetMainModuleBase());
            var slaveID = (short)nodeOperator.ConnectorSetting.SlaveID;
            var device = nodeOperator.GetMainModuleBase();
            nodeOperator.GetModuleLocation(device, out var wStationNumber, out var wPosition);

            // The currently stored password is sent as the old value, together with the newly
            // entered one.
            var result = asSeries.AsFFTP01ChangeLoginPassword(asStructure, slaveID, wStationNumber,
                As300Series.FUNCTION_CARD_2_SID, _asFFTP01.Password, password);

            if (!result.Result)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }

            // The stored password is replaced only after the device accepts the change; on failure
            // the old value stays.
            _asFFTP01.Password = password;
            MyRestrictMessageBox.ShowDialog(Message.ChangeSuccess, Common.Information, MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        public override void OpcuaClearCertificate_Click()
        {
            var message = new StringBuilder();
            message.AppendFormat(Message.ResetOpcuaCertificate, Caption).AppendLine().AppendLine(Message.ParameterKept)
                .AppendLine().AppendFormat(Message.WaitMinute, 1).Append(" ").Append(Message.AreYouSureToContinue);

            var diaResult = MyRestrictMessageBox.ShowDialog(message.ToString(), Common.Confirm,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            if (diaResult != DialogResult.Yes) return;

            var nodeOperator = _nodeInfoShell.GetNodeOperatorAS();

            if (!(nodeOperator.GetAsSeriesBusinessLogic() is As300Series asSeries))
                return;

            AsStructureScan asStructure = nodeOperator.GetAsStructureScan(nodeOperator.GetMainModuleBase());
            var slaveID = (short)nodeOperator.ConnectorSetting.SlaveID;
            var device = nodeOperator.GetMainModuleBase();
            nodeOperator.GetModuleLocation(device, out var wStationNumber, out var wPosition);
            var iiotStructure = new IiotStructure(slaveID, wStationNumber, As300Series.FUNCTION_CARD_2_SID);

            MySplashScreenManager.ShowForm("", "");
            // Unlike factory reset, a successful clear changes no local state and shows no
            // confirmation.
            var result = asSeries.AsFFTP01OpcuaClearCertificate(asStructure, iiotStructure, false, 60);
            MySplashScreenManager.CloseForm();
            if (!result.Result)
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        private void InitialViewModel()
        {
            // A new list is created each time, so calling this again discards the earlier tree.
            ViewModelList = new BindingList<Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
                .UserControl_IndustrialInternetOfThings_ViewModel>();

            // Root node created with parent ID 0 and named after the product type; every top-level
            // group is attached to it through its ID.
            var deviceNode =
                new Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
                        .UserControl_IndustrialInternetOfThings_ViewModel(0)
                {
                    Name = _asFFTP01.DdfInfo.Product.ProductInformation.ProdType
                };
            ViewModelList.Add(deviceNode);

            // The three nesting levels of the description file become three child levels. Each
            // child is built with its parent's ID and appended depth-first, so a parent always
            // comes before its children in the list.
            foreach (IGroup level1 in _asFFTP01.DdfInfo.Parameter.GroupList)
            {
                var groupList =
                    new Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
                            .UserControl_IndustrialInternetOfThings_ViewModel(deviceNode.ID)
                    {
                        Name = level1.Name,
                        Group = level1
                    };
                // Only an exact name match marks the certificate management group.
                groupList.IsCertificateManagementNode = level1.Name.Equals(CERTIFICATE_NODE);
                ViewModelList.Add(groupList);

                foreach (ISub1Group level2 in level1.Sub1GroupList)
                {
                    var sub1GroupList =
                        new Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
                                .UserControl_IndustrialInternetOfThings_ViewModel(groupList.ID)
                        {
                            Name = level2.Name,
                            Group = level2
                        };

                    // For a name of LOG_TABLE_NODE followed by " 3", the prefix and space are
                    // trimmed and "3" parses to LogId 3. Text that is not a byte (for example
                    // "300") leaves LogId unchanged.
                    if (sub1GroupList.Name.StartsWith(LOG_TABLE_NODE))
                    {
                        sub1GroupList.IsLogTableNode = true;
                        var id = LOG_TABLE_NODE + " ";
                        if (byte.TryParse(sub1GroupList.Name.TrimStart(id), out var logId))
                            sub1GroupList.LogId = logId;
                    }

                    sub1GroupList.IsLogTableNode = sub1GroupList.Name.StartsWith(LOG_TABLE_NODE);
                    ViewModelList.Add(sub1GroupList);

                    // Deepest level read; these nodes get no children of their own.
                    foreach (ISub2Group level3 in level2.Sub2GroupList)
                    {
                        var sub2GroupList =
                            new Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
                                    .UserControl_IndustrialInternetOfThings_ViewModel(sub1GroupList.ID)
                            {
                                Name = level3.Name,
                                Group = level3
                            };

                        ViewModelList.Add(sub2GroupList);
                    }
                }
            }
        }
    }
}

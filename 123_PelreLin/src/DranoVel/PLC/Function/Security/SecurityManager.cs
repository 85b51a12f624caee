/*
 * Manages the security node of one PLC device. It keeps project-side security settings (project
 * password, program ID, subroutine password and allowed length ranges) in one PlcSecurityData
 * instance, and adds a tree node that opens a security document panel. The panel is built lazily:
 * building it creates a PlcConnector, subscribes it to the device's communication events and wires
 * callbacks between connector and view models in both directions. Closing the panel undoes this
 * wiring and discards the view, so the next open rebuilds it. Settings loaded from project XML are
 * merged into the same instance.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Security.UI.Utility;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.Security
{
    public class SecurityManager : PlcNodeBase, IDisposable
    {
        private bool disposedValue = false;
        /// <summary>
        /// The finalizer and the public Dispose both go through Dispose(bool), whose body runs only
        /// once.
        /// </summary>
        ~SecurityManager()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Exists only while the security panel is open: it is created when the view is built, then
        /// disposed and cleared when the panel closes.
        /// </summary>
        PlcConnector plcConnector;
        private FrameworkElement securityView;
        MainSecurityViewModel securityVM = null;
        private IPlcResource deviceResource;
        private PlcSecurityData securityData;
        /// <summary>
        /// Assignment does not replace the stored object; it passes the value to SyncData on the
        /// existing instance, so the reference held here stays the same.
        /// </summary>
        public PlcSecurityData SecurityData
        {
            get => securityData;
            set
            {
                securityData.SyncData(value);
            }
        }
        /// <summary>
        /// Each length property returns 0 when its key is absent. With the ranges set at
        /// construction, IS devices have only SEC_SUBROUTINE_PASSWORD, and other devices have only
        /// SEC_Pwd and SEC_Id.
        /// </summary>
        public int PlcPasswordMinLength { get => (SecurityData.SecurityInfos.ContainsKey("SEC_Pwd")) ? SecurityData.SecurityInfos["SEC_Pwd"].PasswordMinLength : 0; }
        public int PlcPasswordMaxLength { get => (SecurityData.SecurityInfos.ContainsKey("SEC_Pwd")) ? SecurityData.SecurityInfos["SEC_Pwd"].PasswordMaxLength : 0; }

        public int PlcIdPasswordMinLength { get => (SecurityData.SecurityInfos.ContainsKey("SEC_Id")) ? SecurityData.SecurityInfos["SEC_Id"].PasswordMinLength : 0; }
        public int PlcIdPasswordMaxLength { get => (SecurityData.SecurityInfos.ContainsKey("SEC_Id")) ? SecurityData.SecurityInfos["SEC_Id"].PasswordMaxLength : 0; }
        public int PlcSubroutinePasswordMinLength { get => (SecurityData.SecurityInfos.ContainsKey("SEC_SUBROUTINE_PASSWORD")) ? SecurityData.SecurityInfos["SEC_SUBROUTINE_PASSWORD"].PasswordMinLength : 0; }
        public int PlcSubroutinePasswordMaxLength { get => (SecurityData.SecurityInfos.ContainsKey("SEC_SUBROUTINE_PASSWORD")) ? SecurityData.SecurityInfos["SEC_SUBROUTINE_PASSWORD"].PasswordMaxLength : 0; }

        /// <summary>
        /// The device type must already be available here, because the length ranges are chosen
        /// from it before any XML is loaded.
        /// </summary>
        public SecurityManager(IPlcResource deviceResource) : base(deviceResource)
        {
            this.deviceResource = deviceResource;
            securityData = new PlcSecurityData();
            InitialPasswordLengthRange(securityData);
        }


        public DeviceInfoObject DeviceInfoObject { get; set; }
        private ITreeNodeItem SecurityNode;
        /// <summary>
        /// Taken from the tree node's ContentId and later given to the view model, which ties the
        /// document panel to the node.
        /// </summary>
        object docPanelID;

        /// <summary>
        /// Must run before the panel can be opened, because it records docPanelID and the node used
        /// for the tooltip. Double-clicking the node adds the panel returned by MainSecurityView.
        /// </summary>
        public void AppendSecurityNode(ITreeNodeItem baseNode)
        {
            SecurityNode = TreeNodeItem.Create("SEC_Security", "/PelreLin.DranoVel.PI;component/Resources/Images/Security/SEC_Security.ico", null, null, null);
            docPanelID = SecurityNode.ContentId;
            SecurityNode.Key = "SEC_Security";
            SecurityNode.DoubleClick = () =>
            {
                UIFrameworkManager.LayoutManager.AddDocumentPanel(MainSecurityView, true);
            };
            baseNode.Nodes.Add(SecurityNode);
        }

        /// <summary>
        /// Does nothing until the panel has been built, because securityVM is still null before
        /// then.
        /// </summary>
        public void RefreshStatus()
        {
            this.securityVM?.PasswordSecurityViewModel?.OnRefresh();
        }

        /// <summary>
        /// Built once and reused until the panel's Closed handler sets securityView back to null.
        /// </summary>
        protected FrameworkElement MainSecurityView
        {
            get
            {
                if (securityView == null)
                {
                    // The connector must exist before SubscribeMethod runs, since that method
                    // attaches the connector's handlers to the device's process manager.
                    plcConnector = new PlcConnector(deviceResource);

                    SubscribeMethod();

                    securityView = new MainSecurityView();
                    // IS devices get all four flags, while other devices pass false for the last
                    // two. SubroutinePasswordSecurityViewModel is accessed with null checks below.
                    if (deviceResource.DeviceTypeCode == PelreLin.DranoVel.PLC.Product.PlcDeviceTypeCode.IS)
                    {
                        securityVM = new MainSecurityViewModel(true, true, true, true);
                    }
                    else
                    {
                        securityVM = new MainSecurityViewModel(true, true, false, false);
                    }

                    securityView.DataContext = securityVM;
                    securityVM.ContentId = this.docPanelID;
                    (securityVM as DeviceDocumentPanelViewModel).GetToolTip = ReloadToolTip;
                    (securityVM as DeviceDocumentPanelViewModel).DeviceInfoObject = DeviceInfoObject;

                    securityVM.Key = "SEC_Security";

                    // Check and refresh requests from the device-side password and ID views go to
                    // the connector. The connector reports back through the view models' SetData
                    // and UpdateConnectStatus, so data flows both ways.
                    securityVM.PasswordSecurityViewModel.PlcPasswordVM.CheckPasswordHandler = plcConnector.CheckPassword;
                    securityVM.PasswordSecurityViewModel.RefreshHandler += plcConnector.ConntectPlc;

                    securityVM.IdSecurityViewModel.PlcIdVM.CheckPasswordHandler = plcConnector.CheckPlcID;
                    securityVM.IdSecurityViewModel.RefreshHandler += plcConnector.ConntectPlc;

                    plcConnector.plcPassword = securityVM.PasswordSecurityViewModel.PlcPasswordVM.SetData;
                    plcConnector.plcID = securityVM.IdSecurityViewModel.PlcIdVM.SetData;
                    plcConnector.connectStatus = securityVM.UpdateConnectStatus;

                    // The PLC password and the project program password share the SEC_Pwd range,
                    // and both ID ranges come from SEC_Id. On IS devices all of these resolve to 0
                    // and 0.
                    securityVM.PasswordSecurityViewModel.SetPlcProgramPwdRange(PlcPasswordMinLength, PlcPasswordMaxLength);
                    securityVM.PasswordSecurityViewModel.SetPlcPwdRange(PlcPasswordMinLength, PlcPasswordMaxLength);
                    securityVM.IdSecurityViewModel.SetPlcIdPwdRange(PlcIdPasswordMinLength, PlcIdPasswordMaxLength);
                    securityVM.IdSecurityViewModel.SetProgramIdPwdRange(PlcIdPasswordMinLength, PlcIdPasswordMaxLength);
                    securityVM.SubroutinePasswordSecurityViewModel?.SetPlcSubroutinePwdRange(PlcSubroutinePasswordMinLength, PlcSubroutinePasswordMaxLength);

                    // The project program password works as a toggle. With none set, the entered
                    // value becomes the password and the lock is shown. With one set, a matching
                    // entry clears all project password fields and unlocks, while a mismatch
                    // leaves the data unchanged and shows the lock again.
                    securityVM.PasswordSecurityViewModel.PlcProgramPasswordVM.CheckPasswordHandler = (pw, limitCount) =>
                    {
                        if (SecurityData.HasProjectPassword)
                        {
                            if (SecurityData.ProjectPassword.CompareTo(pw) == 0)
                            {
                                SecurityData.HasProjectPassword = false;
                                SecurityData.ProjectPassword = string.Empty;
                                SecurityData.HasProjectCountLimit = false;
                                SecurityData.ProjectPasswordcount = 0;
                                SecurityData.IsProjectLoginOnce = false;
                                securityVM.PasswordSecurityViewModel.PlcProgramPasswordVM.SetLock(false, false, 0);
                            }
                            else
                            {
                                securityVM.PasswordSecurityViewModel.PlcProgramPasswordVM.SetLock(true, SecurityData.HasProjectCountLimit, SecurityData.ProjectPasswordcount);
                            }
                        }
                        else
                        {
                            SecurityData.HasProjectPassword = true;
                            SecurityData.ProjectPassword = pw;
                            SecurityData.IsProjectLoginOnce = true;

                            // A limitCount of 3 stores HasProjectCountLimit true with count 3,
                            // while 0 or a negative value stores no limit and count 0.
                            if (limitCount > 0)
                            {
                                SecurityData.HasProjectCountLimit = true;
                                SecurityData.ProjectPasswordcount = limitCount;
                            }
                            else
                            {
                                SecurityData.HasProjectCountLimit = false;
                                SecurityData.ProjectPasswordcount = 0;
                            }

                            securityVM.PasswordSecurityViewModel.PlcProgramPasswordVM.SetLock(true, SecurityData.HasProjectCountLimit, SecurityData.ProjectPasswordcount);
                        }
                    };
                    // The program ID uses the same toggle without a count limit: a match clears it
                    // and unlocks, a mismatch keeps it locked, and a first entry stores it and
                    // locks.
                    securityVM.IdSecurityViewModel.ProgramIdVM.CheckPasswordHandler = pw =>
                    {
                        if (SecurityData.HasProgramId)
                        {
                            if (SecurityData.ProgramId.CompareTo(pw) == 0)
                            {
                                SecurityData.HasProgramId = false;
                                SecurityData.ProgramId = string.Empty;
                                SecurityData.IsProgramIdLoginOnce = false;
                                securityVM.IdSecurityViewModel.ProgramIdVM.SetLock(false);
                            }
                            else
                            {
                                securityVM.IdSecurityViewModel.ProgramIdVM.SetLock(true);
                            }
                        }
                        else
                        {
                            SecurityData.HasProgramId = true;
                            SecurityData.ProgramId = pw;
                            SecurityData.IsProgramIdLoginOnce = true;
                            securityVM.IdSecurityViewModel.ProgramIdVM.SetLock(true);
                        }
                    };
                    if (securityVM.SubroutinePasswordSecurityViewModel != null)
                    {
                        // The subroutine password follows the same toggle, but unlike the other
                        // two it sets no login-once flag.
                        securityVM.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.CheckPasswordHandler = pw =>
                        {
                            if (SecurityData.HasSubRoutine)
                            {
                                if (SecurityData.SubRoutinePassword.CompareTo(pw) == 0)
                                {
                                    SecurityData.HasSubRoutine = false;
                                    SecurityData.SubRoutinePassword = string.Empty;
                                    securityVM.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.SetLock(false);

                                }
                                else
                                {
                                    securityVM.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.SetLock(true);
                                }
                            }
                            else
                            {
                                SecurityData.HasSubRoutine = true;
                                SecurityData.SubRoutinePassword = pw;
                                securityVM.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.SetLock(true);
                            }
                        };
                    }
                    // Triggers an initial refresh of the password view once all handlers are
                    // attached.
                    securityVM.PasswordSecurityViewModel.OnRefresh();
                    // Teardown order matters here. Handlers are detached while plcConnector is
                    // still set, then the connector and view model are disposed, and clearing
                    // securityView makes the next access rebuild everything.
                    securityVM.Closed += (sender, e) =>
                    {
                        CancelSubscribeMethod();
                        plcConnector.Dispose();
                        plcConnector = null;
                        (securityView.DataContext as MainSecurityViewModel).Dispose();
                        securityView = null;
                    };


                    // The initial lock state comes from the stored settings. A limit of 5 is
                    // passed as 5, and no limit is passed as -1.
                    var count = (SecurityData.HasProjectCountLimit) ? SecurityData.ProjectPasswordcount : -1;
                    securityVM.PasswordSecurityViewModel.PlcProgramPasswordVM.SetLock(SecurityData.HasProjectPassword, SecurityData.HasProjectCountLimit, count);
                    securityVM.IdSecurityViewModel.ProgramIdVM.SetLock(SecurityData.HasProgramId);
                    securityVM.SubroutinePasswordSecurityViewModel?.SubroutinePasswordVM.SetLock(SecurityData.HasSubRoutine);
                }
                return securityView;
            }
        }

        /// <summary>
        /// Reads only the first Security element anywhere in the document. A null document or a
        /// missing element leaves the settings unchanged; a found element is merged through the
        /// SecurityData setter.
        /// </summary>
        public void ParserSecurityXML(System.Xml.Linq.XDocument doc)
        {
            if (doc != null)
            {
                var xElement = doc?.Descendants("Security").FirstOrDefault();
                if (xElement != null)
                {
                    this.SecurityData = xElement.FromXElement<PlcSecurityData>();
                }
            }

        }

        /// <summary>
        /// Asks the open panel's view model to close before the node is removed. Nothing happens if
        /// the panel was never built or has already been closed.
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            base.CleanBeforeRemoveToolNode();
            if (securityView != null)
            {
                var viewModel = securityView.DataContext as MainSecurityViewModel;
                if (viewModel != null)
                {
                    viewModel.Close();
                }
            }
        }

        /// <summary>
        /// The panel's tooltip is the node's layered display name, or null if AppendSecurityNode
        /// has not run.
        /// </summary>
        private object ReloadToolTip()
        {
            return SecurityNode?.GetTreeNodeLayerDisplayName();
        }

        /// <summary>
        /// Clears any existing entries, then adds length ranges by device type: IS devices get 4 to
        /// 8 for the subroutine password, and other devices get 4 to 16 for both password and ID.
        /// </summary>
        private void InitialPasswordLengthRange(PlcSecurityData plcSecurityData)
        {
            plcSecurityData.SecurityInfos.Clear();
            if (this.deviceResource.DeviceTypeCode == PelreLin.DranoVel.PLC.Product.PlcDeviceTypeCode.IS)
            {
                //IS:SEC_Pwd -> SEC_SUBROUTINE_PASSWORD
                plcSecurityData.SecurityInfos.Add("SEC_SUBROUTINE_PASSWORD", new SecurityInfo { PasswordMinLength = 4, PasswordMaxLength = 8 });
            }
            else
            {
                plcSecurityData.SecurityInfos.Add("SEC_Pwd", new SecurityInfo { PasswordMinLength = 4, PasswordMaxLength = 16 });
                plcSecurityData.SecurityInfos.Add("SEC_Id", new SecurityInfo { PasswordMinLength = 4, PasswordMaxLength = 16 });
            }
        }

        /// <summary>
        /// Attaches the connector to the four password and PLC ID completion events;
        /// CancelSubscribeMethod detaches them again.
        /// </summary>
        private void SubscribeMethod()
        {
            deviceResource.Communication.ProcessManager.OnFinishPasswordSettingEvent += plcConnector.ProcessManager_OnFinishPasswordSettingEvent;
            deviceResource.Communication.ProcessManager.OnFinishPasswordCancelEvent += plcConnector.ProcessManager_OnFinishPasswordCancelEvent;
            deviceResource.Communication.ProcessManager.OnFinishPLCIDSettingEvent += plcConnector.ProcessManager_OnFinishPLCIDSettingEvent;
            deviceResource.Communication.ProcessManager.OnFinishPLCIDCancelEvent += plcConnector.ProcessManager_OnFinishPLCIDCancelEvent;
        }

        private void CancelSubscribeMethod()
        {
            // Detaching is skipped when the resource no longer has a device. Removing
            // OnFinishGetControllerInformation, which is not attached here, leaves that event
            // unchanged if the handler was never added.
            if (deviceResource?.Device != null)
            {
                var processManager = deviceResource?.Communication?.ProcessManager;
                processManager.OnFinishGetControllerInformation -= plcConnector.ProcessManager_OnFinishGetControllerInformation;
                processManager.OnFinishPasswordSettingEvent -= plcConnector.ProcessManager_OnFinishPasswordSettingEvent;
                processManager.OnFinishPasswordCancelEvent -= plcConnector.ProcessManager_OnFinishPasswordCancelEvent;
                processManager.OnFinishPLCIDSettingEvent -= plcConnector.ProcessManager_OnFinishPLCIDSettingEvent;
                processManager.OnFinishPLCIDCancelEvent -= plcConnector.ProcessManager_OnFinishPLCIDCancelEvent;

            }
        }

        /// <summary>
        /// Only the first call has an effect: it drops the reference to the settings object.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                securityData = null;

                disposedValue = true;
            }
        }
    }
}

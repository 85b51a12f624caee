/*
 * Adds a security node to a device tree and, on double-click, opens a lazily built security view.
 * PLC password and PLC ID checks go through a VfdConnector, while project password, program ID and
 * subroutine password checks compare against an in-memory PlcSecurityData. That data is created
 * once with default length ranges and can be filled from XML through the SecurityData setter.
 * Closing the view unsubscribes and disposes the connector and view model and clears the cached
 * view, so the next open rebuilds it.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Security.UI.Utility;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using System.Windows;
using System.Xml.Linq;
using System;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Vfd.Function.Security
{
    public class VfdSecurityManager : VfdNodeBase
    {
        #region Variables

        public const string NODE_NAME = "SEC_Security";
        /// <summary>
        /// Exists only while the view is open: it is created in MainSecurityView, then disposed and
        /// set to null by the view's Closed handler.
        /// </summary>
        private VfdConnector plcConnector;
        #endregion
        /// <summary>
        /// Cached view; it is null until first opened and again after it closes, which makes the
        /// MainSecurityView getter rebuild it.
        /// </summary>
        private System.Windows.FrameworkElement securityView = null;
        private PelreLin.DranoVel.Security.Models.PlcSecurityData securityData;
        /// <summary>
        /// Taken from the tree node's ContentId in AppendTreeNode and copied to the view model's
        /// ContentId when the view is built.
        /// </summary>
        private System.Object docPanelID = null;
        private PelreLin.DranoVel.Communication.CommProcessMgr.CommProcessManager processManager = null;
        private PelreLin.DranoVel.UIFramework.Modules.TreeView.ITreeNodeItem SecurityNode = null;

        #region Properties
        public PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceInfoObject DeviceInfoObject { get; set; }

        /// <summary>
        /// The setter does not replace the stored object: it calls SyncData on the existing
        /// instance, so code holding that instance sees the new values. It needs the field to be
        /// non-null, which holds from construction until Dispose.
        /// </summary>
        public PelreLin.DranoVel.Security.Models.PlcSecurityData SecurityData
        {
            get { return securityData; }
            set
            {
                securityData.SyncData(value);
            }
        }
        /// <summary>
        /// Each length property looks up a fixed key in SecurityInfos and returns 0 when the key is
        /// absent. With the defaults from InitialPasswordLengthRange the pairs are 4/4 for SEC_Pwd
        /// and 4/8 for SEC_Id and SEC_SUBROUTINE_PASSWORD.
        /// </summary>
        public int PlcPasswordMinLength
        {
            get
            {
                if (SecurityData.SecurityInfos.ContainsKey("SEC_Pwd"))
                {
                    return SecurityData.SecurityInfos["SEC_Pwd"].PasswordMinLength;
                }
                else
                {
                    return 0;
                }
            }

        }

        public int PlcPasswordMaxLength
        {
            get
            {
                if (SecurityData.SecurityInfos.ContainsKey("SEC_Pwd"))
                {
                    return SecurityData.SecurityInfos["SEC_Pwd"].PasswordMaxLength;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int PlcIdPasswordMinLength
        {
            get
            {
                if (SecurityData.SecurityInfos.ContainsKey("SEC_Id"))
                {
                    return SecurityData.SecurityInfos["SEC_Id"].PasswordMinLength;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int PlcIdPasswordMaxLength
        {
            get
            {
                if (SecurityData.SecurityInfos.ContainsKey("SEC_Id"))
                {
                    return SecurityData.SecurityInfos["SEC_Id"].PasswordMaxLength;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int PlcSubroutinePasswordMinLength
        {
            get
            {
                if (SecurityData.SecurityInfos.ContainsKey("SEC_SUBROUTINE_PASSWORD"))
                {
                    return SecurityData.SecurityInfos["SEC_SUBROUTINE_PASSWORD"].PasswordMinLength;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int PlcSubroutinePasswordMaxLength
        {
            get
            {
                if (SecurityData.SecurityInfos.ContainsKey("SEC_SUBROUTINE_PASSWORD"))
                {
                    return SecurityData.SecurityInfos["SEC_SUBROUTINE_PASSWORD"].PasswordMaxLength;
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion

        #region Constructors
        public VfdSecurityManager(IVfdResource vfdResource, PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceInfoObject deviceInfoObject)
            : base(vfdResource)
        {
            DeviceInfoObject = deviceInfoObject;
            // Null when the resource or its communication is null; SubscribeMethod and
            // CancelSubscribeMethod then skip event wiring.
            processManager = vfdResource?.Communication?.ProcessManager;
            securityData = new PelreLin.DranoVel.Security.Models.PlcSecurityData();
            // Seeds the three length ranges read by the Plc...Length properties before any view is
            // built.
            InitialPasswordLengthRange(securityData);
        }

        #endregion Constructors
        /// <summary>
        /// Build Node
        /// </summary>
        /// <param name="sourceNode">Source Node</param>
        public override void AppendTreeNode(PelreLin.DranoVel.UIFramework.Modules.TreeView.ITreeNodeItem sourceNode)
        {
            var iconPath2 = "/PelreLin.DranoVel.PI;component/Resources/Images/Security/SEC_Security.ico";
            SecurityNode = UIFramework.Modules.TreeView.TreeNodeItem.Create(
                                        NODE_NAME,
                                        iconPath2,
                                        contextMenuViewModel: null);
            // Remembered so the view model built later can carry the same content id as this node.
            docPanelID = SecurityNode.ContentId;
            // Node DisplayName
            SecurityNode.Key = NODE_NAME;
            //Node DoubleClick-Method
            SecurityNode.DoubleClick = () => UIFrameworkManager.LayoutManager.AddDocumentPanel(MainSecurityView, true);
            //Append Node To Source Node
            sourceNode.Nodes.Add(SecurityNode);
        }

        /// <summary>
        /// Builds the view on first access and caches it. Order matters: the connector is created
        /// before SubscribeMethod attaches its handlers to the process manager, and the stored lock
        /// states are pushed into the view model only after all handlers are set.
        /// </summary>
        protected System.Windows.FrameworkElement MainSecurityView
        {
            get
            {
                if (securityView is null)
                {
                    plcConnector = new VfdConnector(DeviceResource?.Communication);
                    SubscribeMethod();
                    securityView = new PelreLin.DranoVel.Security.UI.Views.MainSecurityView();
                    var vm = new PelreLin.DranoVel.Security.UI.ViewModels.MainSecurityViewModel(
                        isEnablePassword: true,
                        isEnableID: true,
                        isEnableSubroutinePassword: false,
                        isEnableProgramUploadDisable: false);
                    securityView.DataContext = vm;

                    // Sync DeviceInfo to VM
                    vm.ContentId = docPanelID;
                    vm.GetToolTip = ReloadToolTip;
                    vm.DeviceInfoObject = DeviceInfoObject;
                    vm.Key = NODE_NAME;

                    #region  PlcSecurity Setting

                    // PLC password and PLC ID checks and both refresh actions are delegated to the
                    // connector. The connector in turn gets the view model's SetData and
                    // UpdateConnectStatus delegates, so it can report results back.
                    vm.PasswordSecurityViewModel.PlcPasswordVM.CheckPasswordHandler = plcConnector.CheckPassword;
                    vm.PasswordSecurityViewModel.RefreshHandler += plcConnector.ConntectPlc;
                    vm.IdSecurityViewModel.PlcIdVM.CheckPasswordHandler = plcConnector.CheckPlcID;
                    vm.IdSecurityViewModel.RefreshHandler += plcConnector.ConntectPlc;

                    plcConnector.plcPassword = vm.PasswordSecurityViewModel.PlcPasswordVM.SetData;
                    plcConnector.plcID = vm.IdSecurityViewModel.PlcIdVM.SetData;

                    plcConnector.connectStatus = vm.UpdateConnectStatus;

                    // The project password range reuses the PLC password range, and the program ID
                    // range reuses the PLC ID range.
                    vm.PasswordSecurityViewModel.SetPlcProgramPwdRange(PlcPasswordMinLength, PlcPasswordMaxLength);
                    vm.PasswordSecurityViewModel.SetPlcPwdRange(PlcPasswordMinLength, PlcPasswordMaxLength);
                    vm.IdSecurityViewModel.SetPlcIdPwdRange(PlcIdPasswordMinLength, PlcIdPasswordMaxLength);
                    vm.IdSecurityViewModel.SetProgramIdPwdRange(PlcIdPasswordMinLength, PlcIdPasswordMaxLength);
                    vm.SubroutinePasswordSecurityViewModel.SetPlcSubroutinePwdRange(PlcSubroutinePasswordMinLength, PlcSubroutinePasswordMaxLength);

                    // Toggles the project password. When one is set, a matching entry clears it
                    // along with its count limit and login flag, then unlocks; a mismatch keeps
                    // the lock with the current limit. When none is set, the entry becomes the
                    // password and the view locks. For example, limitCount 3 stores a limit of 3
                    // and calls SetLock(true, true, 3), while limitCount 0 or below stores no
                    // limit and calls SetLock(true, false, 0).
                    vm.PasswordSecurityViewModel.PlcProgramPasswordVM.CheckPasswordHandler = (pw, limitCount) =>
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
                                vm.PasswordSecurityViewModel.PlcProgramPasswordVM.SetLock(false, false, 0);
                            }
                            else
                            {
                                vm.PasswordSecurityViewModel.PlcProgramPasswordVM.SetLock(true, SecurityData.HasProjectCountLimit, SecurityData.ProjectPasswordcount);
                            }
                        }
                        else
                        {
                            SecurityData.HasProjectPassword = true;
                            SecurityData.ProjectPassword = pw;
                            SecurityData.IsProjectLoginOnce = true;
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

                            vm.PasswordSecurityViewModel.PlcProgramPasswordVM.SetLock(true, SecurityData.HasProjectCountLimit, SecurityData.ProjectPasswordcount);
                        }
                    };
                    // Same toggle as the project password but with no count limit. A matching
                    // entry removes the program ID and unlocks, a wrong one stays locked, and an
                    // entry when none is set becomes the ID.
                    vm.IdSecurityViewModel.ProgramIdVM.CheckPasswordHandler = (pw) =>
                    {
                        if (SecurityData.HasProgramId)
                        {
                            if (SecurityData.ProgramId.CompareTo(pw) == 0)
                            {
                                SecurityData.HasProgramId = false;
                                SecurityData.ProgramId = string.Empty;
                                SecurityData.IsProgramIdLoginOnce = false;
                                vm.IdSecurityViewModel.ProgramIdVM.SetLock(false);
                            }
                            else
                            {
                                vm.IdSecurityViewModel.ProgramIdVM.SetLock(true);
                            }
                        }
                        else
                        {
                            SecurityData.HasProgramId = true;
                            SecurityData.ProgramId = pw;
                            SecurityData.IsProgramIdLoginOnce = true;
                            vm.IdSecurityViewModel.ProgramIdVM.SetLock(true);
                        }
                    };

                    // Same toggle for the subroutine password; unlike the other two, it keeps no
                    // login-once flag.
                    vm.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.CheckPasswordHandler = (pw) =>
                    {
                        if (SecurityData.HasSubRoutine)
                        {
                            if (SecurityData.SubRoutinePassword.CompareTo(pw) == 0)
                            {
                                SecurityData.HasSubRoutine = false;
                                SecurityData.SubRoutinePassword = string.Empty;
                                vm.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.SetLock(false);
                            }
                            else
                            {
                                vm.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.SetLock(true);
                            }
                        }
                        else
                        {
                            SecurityData.HasSubRoutine = true;
                            SecurityData.SubRoutinePassword = pw;
                            vm.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.SetLock(true);
                        }
                    };

                    // Called once the password refresh handler already points at the connector's
                    // ConntectPlc.
                    vm.PasswordSecurityViewModel.OnRefresh();
                    // Teardown order: handlers are detached while plcConnector is still set, since
                    // CancelSubscribeMethod reads it. Then the connector and view model are
                    // disposed and the view is cleared, so the next open builds anew.
                    vm.Closed += (sender, e) =>
                    {
                        CancelSubscribeMethod();
                        plcConnector.Dispose();
                        plcConnector = null;
                        (securityView.DataContext as MainSecurityViewModel).Dispose();
                        securityView = null;
                    };

                    // Without a count limit the lock gets -1 here, whereas the check handler above
                    // passes 0 in that case; with a limit of 5, both pass 5.
                    int pwCnt = SecurityData.HasProjectCountLimit ? SecurityData.ProjectPasswordcount : -1;
                    vm.PasswordSecurityViewModel.PlcProgramPasswordVM.SetLock(SecurityData.HasProjectPassword, SecurityData.HasProjectCountLimit, pwCnt);
                    vm.IdSecurityViewModel.ProgramIdVM.SetLock(SecurityData.HasProgramId);
                    vm.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.SetLock(SecurityData.HasSubRoutine);

                    #endregion
                }
                return securityView;
            }
        }

        /// <summary>
        /// Only the first Security element anywhere in the document is used; a null document or one
        /// without that element leaves the current data unchanged. The parsed object goes through
        /// the SecurityData setter, so it is synced into the existing instance.
        /// </summary>
        public void ParserSecurityXML(System.Xml.Linq.XDocument doc)
        {
            if (doc != null)
            {
                var secElement = doc?.Descendants("Security").FirstOrDefault();
                if (secElement != null)
                {
                    SecurityData = secElement.FromXElement<PlcSecurityData>();
                }
            }
        }

        /// <summary>
        /// Closes the view model of an open view. When the view was never built or has already
        /// closed, securityView is null and only the base cleanup runs.
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            base.CleanBeforeRemoveToolNode();
            if (securityView != null)
            {
                var vm = securityView.DataContext as MainSecurityViewModel;
                if (vm != null)
                {
                    vm.Close();
                }
            }
        }

        /// <summary>
        /// Reload Tool Tip 
        /// </summary>
        private object ReloadToolTip()
        {
            // Null until AppendTreeNode has created the node.
            return SecurityNode?.GetTreeNodeLayerDisplayName();
        }

        /// <summary>
        /// Clears any existing entries first, then sets a minimum of 4 for all three keys, with a
        /// maximum of 4 for the PLC password and 8 for the ID and subroutine password.
        /// </summary>
        private void InitialPasswordLengthRange(PlcSecurityData plcSecurityData)
        {
            plcSecurityData.SecurityInfos.Clear();
            plcSecurityData.SecurityInfos.Add("SEC_Pwd", new PelreLin.DranoVel.Security.Models.SecurityInfo
            {
                PasswordMinLength = 4,
                PasswordMaxLength = 4
            });

            plcSecurityData.SecurityInfos.Add("SEC_Id", new PelreLin.DranoVel.Security.Models.SecurityInfo
            {
                PasswordMinLength = 4,
                PasswordMaxLength = 8
            });

            plcSecurityData.SecurityInfos.Add("SEC_SUBROUTINE_PASSWORD", new PelreLin.DranoVel.Security.Models.SecurityInfo
            {
                PasswordMinLength = 4,
                PasswordMaxLength = 8
            });
        }

        /// <summary>
        /// Attaches the connector's password and PLC ID completion handlers to the process manager;
        /// it must run after plcConnector is created.
        /// </summary>
        private void SubscribeMethod()
        {
            if (processManager != null)
            {
                processManager.OnFinishPasswordSettingEvent += plcConnector.ProcessManager_OnFinishPasswordSettingEvent;
                processManager.OnFinishPasswordCancelEvent += plcConnector.ProcessManager_OnFinishPasswordCancelEvent;
                processManager.OnFinishPLCIDSettingEvent += plcConnector.ProcessManager_OnFinishPLCIDSettingEvent;
                processManager.OnFinishPLCIDCancelEvent += plcConnector.ProcessManager_OnFinishPLCIDCancelEvent;
            }
        }

        /// <summary>
        /// Detaches the same four handlers plus OnFinishGetControllerInformation, and must run
        /// before plcConnector is set to null.
        /// </summary>
        private void CancelSubscribeMethod()
        {
            if (processManager != null)
            {
                processManager.OnFinishGetControllerInformation -= plcConnector.ProcessManager_OnFinishGetControllerInformation;
                processManager.OnFinishPasswordSettingEvent -= plcConnector.ProcessManager_OnFinishPasswordSettingEvent;
                processManager.OnFinishPasswordCancelEvent -= plcConnector.ProcessManager_OnFinishPasswordCancelEvent;
                processManager.OnFinishPLCIDSettingEvent -= plcConnector.ProcessManager_OnFinishPLCIDSettingEvent;
                processManager.OnFinishPLCIDCancelEvent -= plcConnector.ProcessManager_OnFinishPLCIDCancelEvent;
            }
        }

        #region Dispose Pattern

        private bool _isDisposed = false;

        /// <summary>
        /// Guarded by _isDisposed, so repeated calls do nothing; afterwards SecurityData returns
        /// null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            securityData = null;
            processManager = null;

            _isDisposed = true;

            base.Dispose(disposing);
        }
        #endregion Dispose Pattern
    }
}

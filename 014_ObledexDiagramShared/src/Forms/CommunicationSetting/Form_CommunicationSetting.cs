/*
 * Lets the user pick a node on the left and edit how it connects, showing one right-side panel for
 * each connector source type. The constructor builds the three panels, adds one check button per
 * node from the supplied delegate, then checks the starting node's button. Each check stores the
 * node's Guid in _nodeId and calls Redraw, which reads the node's ConnectorSetting through the
 * shared getter, docks the panel matching its DataSource and clears the bindings of the others.
 * Panels never swap sources themselves: they raise events, and OnRequireChangingConnectivityOption
 * replaces the setting's DataSource before redrawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.Shared.Forms.CommunicationSetting.COMMGR;
using Obledex.Diagram.Shared.Forms.CommunicationSetting.TCP;
using Obledex.Diagram.Shared.Forms.CommunicationSetting.UART;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using ConnectivityOptionValueTuple = System.ValueTuple<System.Guid, string, string>;
using Message = SolsaVel.Language.Message;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.Shared.Forms.CommunicationSetting
{
    internal sealed class Form_CommunicationSetting : MyRestoreXtraForm
    {
        /// <summary>
        /// Redraw and OnRequireChangingConnectivityOption map each value to one connector source
        /// type and one right-side panel.
        /// </summary>
        public enum ConnectivityOption
        {
            [System.ComponentModel.DataAnnotations.Display(Name = "COMMGR")]
            COMMGR,
            [System.ComponentModel.DataAnnotations.Display(Name = "Ethernet (Beta)")]
            TCP,
            [System.ComponentModel.DataAnnotations.Display(Name = "COM Port (Beta)")]
            UART
        }

        /// <summary>
        /// When false, UART is removed from the option list given to each panel, and _ucUart stays
        /// null.
        /// </summary>
        private readonly bool EnableUartSetting = true;
        private readonly UserControl_COMMGR _ucCommgr;
        private readonly UserControl_TCP _ucTcp;
        private readonly UserControl_UART _ucUart;
        /// <summary>
        /// Holds the panels in the order TCP, COMMGR, UART; the UART entry is null when UART is
        /// disabled.
        /// </summary>
        private readonly UserControlRightSide[] _rightSideControls;

        /// <summary>
        /// Each tuple is (id, name, text) for one node button; the id goes into the button's Tag.
        /// </summary>
        private readonly Func<IList<ConnectivityOptionValueTuple>> _getNodesOnForm;
        private readonly Func<Guid, ConnectorSetting> _getConnectorSetting;
        private readonly Func<string> _getDefaultEthernetNetworkAdapter;
        private readonly Action<string> _setDefaultEthernetNetworkAdapter;
        /// <summary>
        /// The node whose setting is shown; it is changed only by a newly checked node button.
        /// </summary>
        private Guid _nodeId;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.XtraScrollableControl scrollableControlTarget;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.SimpleButton simpleButtonFinish;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCOMMGR;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCommunicationTest;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private DevExpress.XtraEditors.SimpleButton simpleButtonChangeSource;

        // ========================
        // Constructor
        // ========================

        public Form_CommunicationSetting(
            Guid nodeId,
            Func<IList<ConnectivityOptionValueTuple>> getNodesOnForm,
            Func<Guid, ConnectorSetting> getConnectorSetting,
            Func<string> getDefaultEthernetNetworkAdapter,
            Action<string> setDefaultEthernetNetworkAdapter)
        {
            // Runs first so the designer controls, such as scrollableControlTarget and
            // simpleButtonChangeSource, exist before the later steps touch them.
            this.InitializeComponent();
            this._nodeId = nodeId;
            this._getNodesOnForm = getNodesOnForm;
            this._getConnectorSetting = getConnectorSetting;
            this._getDefaultEthernetNetworkAdapter = getDefaultEthernetNetworkAdapter;
            this._setDefaultEthernetNetworkAdapter = setDefaultEthernetNetworkAdapter;

            // The panels are assigned through out parameters because readonly fields can only be
            // set in the constructor; this must come before Redraw, which reads them.
            this.CreateRightSidePanels(out this._ucCommgr, out this._ucTcp, out this._ucUart, out this._rightSideControls);
            this.InitializeNodeButtons();
            this.Redraw();

            // Buttons are inserted at child index 0, so the first control is the last node
            // returned by _getNodesOnForm. With a default id, that node is chosen; otherwise it is
            // the button tagged with _nodeId, and no button is checked if none matches. Setting
            // Checked raises NodeCheckButton_CheckChanged, which redraws only when the id differs
            // from _nodeId.
            var checkButton = this._nodeId == default
                ? this.scrollableControlTarget.Controls.Cast<DevExpress.XtraEditors.CheckButton>().First()
                : this.scrollableControlTarget.Controls.Cast<DevExpress.XtraEditors.CheckButton>()
                    .FirstOrDefault(x => (Guid)x.Tag == this._nodeId);
            if (checkButton != null)
            {
                checkButton.Checked = true;
            }
        }

        private void CreateRightSidePanels(out UserControl_COMMGR ucCommgr, out UserControl_TCP ucTcp, out UserControl_UART ucUart, out UserControlRightSide[] rightSideControls)
        {
            // Starts from every ConnectivityOption; this list is passed to each panel's
            // constructor.
            var connectivityOptionList = EnumExtension.GetEnumList<ConnectivityOption>();
            if (!this.EnableUartSetting)
            {
                connectivityOptionList.Remove(ConnectivityOption.UART);
            }

            // TCP
            ucTcp = new UserControl_TCP(connectivityOptionList, this._getDefaultEthernetNetworkAdapter, this._setDefaultEthernetNetworkAdapter)
            {
                Dock = DockStyle.Fill
            };
            // Only the TCP panel gets the wait-form handlers and the default Ethernet adapter
            // getter and setter.
            ucTcp.OnRequireClose += this.OnUserControlRequiresClose;
            ucTcp.OnRequireChangingConnectivityOption += this.OnRequireChangingConnectivityOption;
            ucTcp.OnRequireShowingWaitForm += this.OnRequireShowingWaitForm;
            ucTcp.OnRequireCloseWaitForm += this.OnRequireCloseWaitForm;
            ucTcp.OnRequireSetWaitFormDescription += this.OnRequireSetWaitFormDescription;
            // Each panel reads settings through the same delegate the form uses in Redraw.
            ucTcp.OnGetConnectorSetting += this._getConnectorSetting;

            // COMMGR
            ucCommgr = new UserControl_COMMGR(connectivityOptionList)
            {
                Dock = DockStyle.Fill
            };
            ucCommgr.OnRequireClose += this.OnUserControlRequiresClose;
            ucCommgr.OnRequireChangingConnectivityOption += this.OnRequireChangingConnectivityOption;
            ucCommgr.OnGetConnectorSetting += this._getConnectorSetting;

            // UART
            if (this.EnableUartSetting)
            {
                ucUart = new UserControl_UART(connectivityOptionList)
                {
                    Dock = DockStyle.Fill
                };
                ucUart.OnRequireClose += this.OnUserControlRequiresClose;
                ucUart.OnRequireChangingConnectivityOption += this.OnRequireChangingConnectivityOption;
                ucUart.OnGetConnectorSetting += this._getConnectorSetting;
            }
            else
            {
                // An out parameter must be assigned on every path, so the disabled case stores
                // null. ClearDataBindingExceptSpecificUserControl skips null entries.
                ucUart = null; // required. IDE4-2960
            }

            rightSideControls = new UserControlRightSide[] { ucTcp, ucCommgr, ucUart };

            // Outside developer mode, the Change Source button is removed and each panel is told
            // to drop its option UI.
            if (!ProjectInfo.IsDeveloperMode)
            {
                this.simpleButtonChangeSource.Parent.Controls.Remove(this.simpleButtonChangeSource);
                foreach (var control in rightSideControls)
                {
                    control.RemoveConnectivityOptionUi();
                }
            }
        }

        private void InitializeNodeButtons()
        {
            // Builds one check button per node. For nodes A, B and C, the controls end up ordered
            // C, B, A, because each new button is moved to index 0.
            foreach (var (id, name, text) in this._getNodesOnForm())
            {
                var btn = NodeCheckButton.GetButton();
                btn.Name = name;
                btn.Text = text;
                btn.Tag = id;
                // All node buttons share group 0, so checking one unchecks the rest.
                btn.GroupIndex = 0;
                btn.CheckedChanged += this.NodeCheckButton_CheckChanged;

                this.scrollableControlTarget.Controls.Add(btn);
                this.scrollableControlTarget.Controls.SetChildIndex(btn, 0);
            }
        }

        private void NodeCheckButton_CheckChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires on the button being unchecked. Only a checked button with
            // a Guid tag acts, and re-checking the current node does not redraw.
            if (!(sender is DevExpress.XtraEditors.CheckButton btn))
            {
                return;
            }

            if (btn.Checked && btn.Tag != null)
            {
                object tagObject = btn.Tag;
                if (tagObject is Guid tag)
                {
                    if (this._nodeId != tag)
                    {
                        this._nodeId = tag;
                        this.Redraw();
                    }
                }
            }
        }

        private void Redraw()
        {
            // re-draw right-side panel by the source
            var dataSource = this._getConnectorSetting(this._nodeId).DataSource;

            // A setting with no DataSource leaves the docked panel and every NodeId unchanged.
            if (dataSource == null)
                return;

            // Every existing panel gets the node id first.
            // ClearDataBindingExceptSpecificUserControl then resets the hidden ones to Guid.Empty,
            // so only the shown panel keeps it.
            if (this._ucCommgr != null)
            {
                this._ucCommgr.NodeId = this._nodeId;
            }

            if (this._ucTcp != null)
            {
                this._ucTcp.NodeId = this._nodeId;
            }

            if (this._ucUart != null)
            {
                this._ucUart.NodeId = this._nodeId;
            }

            UserControl panel;
            if (dataSource is CommgrConnectorSource)
            {
                this.ClearDataBindingExceptSpecificUserControl(this._ucCommgr);
                panel = this._ucCommgr;
                this._ucCommgr.Redraw();
            }
            else if (dataSource is TcpConnectorSource)
            {
                this.ClearDataBindingExceptSpecificUserControl(this._ucTcp);
                panel = this._ucTcp;
                this._ucTcp.Redraw();
            }
            else if (dataSource is UartConnectorSource)
            {
                this.ClearDataBindingExceptSpecificUserControl(this._ucUart);
                panel = this._ucUart;
                this._ucUart.Redraw();
            }
            else
            {
                // A source of any other type clears every panel and closes the form.
                this.ClearDataBindingExceptSpecificUserControl(null);
                this.Close();
                return;
            }

            // Panel2 holds one panel at a time. It is swapped only when the chosen panel isn't
            // already docked, so redrawing the same source type keeps the control in place.
            if (!this.splitContainer1.Panel2.Controls.Contains(panel))
            {
                this.splitContainer1.Panel2.Controls.Clear();
                this.splitContainer1.Panel2.Controls.Add(panel);
            }

            // Moves focus to the shown panel's option lookup.
            if (dataSource is TcpConnectorSource)
            {
                this._ucTcp.FocusConnectivityOption();
            }
            else if (dataSource is CommgrConnectorSource)
            {
                this._ucCommgr.FocusConnectivityOption();
            }
            else if (dataSource is UartConnectorSource)
            {
                this._ucUart.FocusConnectivityOption();
            }
            else
            {
                throw new NotImplementedException("Unknown ConnectorSource");
            }
        }

        /// <summary>
        /// Clears bindings and resets NodeId on every non-null panel except the one passed in;
        /// passing null clears all of them.
        /// </summary>
        private void ClearDataBindingExceptSpecificUserControl(UserControl excluded)
        {
            foreach (var ctrl in this._rightSideControls)
            {
                if (ctrl != null && ctrl != excluded)
                {
                    ctrl.ClearDataBindings();
                    ctrl.NodeId = Guid.Empty;
                }
            }
        }

        private void SimpleButtonFinish_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Form_CommunicationSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Validate runs first so the focused editor commits its pending value before each
            // panel's Destroy runs.
            this.Validate();
            foreach (var control in this._rightSideControls)
            {
                control.Destroy();
            }
        }

        private void SimpleButtonCommunicationTest_Click(object sender, EventArgs e)
        {
        }

        private void SimpleButtonChangeSource_Click(object sender, EventArgs e)
        {
            var dataSource = this._getConnectorSetting(this._nodeId).DataSource;

            if (dataSource == null)
                return;

            // Toggles the source. A non-COMMGR source, including UART, switches to COMMGR, and a
            // COMMGR source switches to TCP.
            if (dataSource.Type != ConnectorType.COMMGR)
            {
                this.OnRequireChangingConnectivityOption(ConnectivityOption.COMMGR);
            }
            else
            {
                this.OnRequireChangingConnectivityOption(ConnectivityOption.TCP);
            }
        }

        private void SimpleButtonCOMMGR_Click(object sender, EventArgs e)
        {
            // Any exception thrown by Start or OpenMainForm is caught and dropped without a
            // message.
            try
            {
                // If Start reports failure, an error box asks for a COMMGR update and no connector
                // is created.
                var isSuccess = CommgrSetInfo.Start();

                if (isSuccess == false)
                {
                    MyRestrictMessageBox.ShowDialog(Message.OpenCommgrFailed + Environment.NewLine + Message.PleaseUpdateCOMMGR, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }

                var commgr = new SolsaVel.Common.Communication.Connector.COMMGR(0, 0u, 0, 9000);
                // On failure, the connector's last error is shown together with the update prompt.
                if (commgr.OpenMainForm() == false)
                {
                    MyRestrictMessageBox.ShowDialog(commgr.GetLastError() + Environment.NewLine + Message.PleaseUpdateCOMMGR, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            catch
            {
                // ignored
            }
        }

        // ========================
        // event enumeration
        // ========================

        private void OnUserControlRequiresClose()
        {
            this.Enabled = false;
            this.Close();
        }

        private void OnRequireShowingWaitForm()
        {
            // Disables the form, shows the wait cursor and opens the splash screen;
            // OnRequireCloseWaitForm undoes these steps.
            this.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            MySplashScreenManager.ShowForm("", "");
        }

        private void OnRequireCloseWaitForm()
        {
            MySplashScreenManager.CloseForm();
            this.Cursor = Cursors.Default;
            this.Enabled = true;
        }

        private void OnRequireSetWaitFormDescription(string description)
        {
            // Calls ShowForm again with the description as its first argument.
            MySplashScreenManager.ShowForm(description, "");
        }

        private void OnRequireChangingConnectivityOption(ConnectivityOption newOption)
        {
            var tmp = this._getConnectorSetting(this._nodeId);
            ConnectorSource newSource;
            // A missing DataSource always falls back to COMMGR, whatever option was requested; the
            // new COMMGR source is set to its defaults.
            if (tmp.DataSource == null || newOption == ConnectivityOption.COMMGR)
            {
                var commgr = new CommgrConnectorSource();
                commgr.SetSourceToDefault();
                newSource = commgr;
            }
            else if (newOption == ConnectivityOption.TCP)
            {
                newSource = new TcpConnectorSource();
            }
            else if (newOption == ConnectivityOption.UART)
            {
                newSource = new UartConnectorSource();
            }
            else
            {
                throw new NotImplementedException("Unknown ConnectivityOption");
            }

            // Replaces the source on the returned setting object, so the following Redraw reads
            // the new type and docks its panel. For example, choosing TCP on a COMMGR node stores
            // a new TcpConnectorSource and shows _ucTcp.
            tmp.DataSource = newSource;
            this.Redraw();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The split container's left panel holds scrollableControlTarget for
        /// the node buttons, and Panel2 stays empty until Redraw docks a panel. The bottom row
        /// places COMMGR, Communication Test, Change Source and Finish in columns 0, 1, 2 and 4.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_CommunicationSetting));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.scrollableControlTarget = new DevExpress.XtraEditors.XtraScrollableControl();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButtonFinish = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCOMMGR = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCommunicationTest = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonChangeSource = new DevExpress.XtraEditors.SimpleButton();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel4);
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.scrollableControlTarget, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // scrollableControlTarget
            // 
            resources.ApplyResources(this.scrollableControlTarget, "scrollableControlTarget");
            this.scrollableControlTarget.Name = "scrollableControlTarget";
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager;
            // 
            // repositoryItemCheckEdit1
            // 
            resources.ApplyResources(this.repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.simpleButtonFinish, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this.simpleButtonCOMMGR, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.simpleButtonCommunicationTest, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.simpleButtonChangeSource, 2, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // simpleButtonFinish
            // 
            resources.ApplyResources(this.simpleButtonFinish, "simpleButtonFinish");
            this.simpleButtonFinish.Name = "simpleButtonFinish";
            this.simpleButtonFinish.Click += new System.EventHandler(this.SimpleButtonFinish_Click);
            // 
            // simpleButtonCOMMGR
            // 
            resources.ApplyResources(this.simpleButtonCOMMGR, "simpleButtonCOMMGR");
            this.simpleButtonCOMMGR.Name = "simpleButtonCOMMGR";
            this.simpleButtonCOMMGR.Click += new System.EventHandler(this.SimpleButtonCOMMGR_Click);
            // 
            // simpleButtonCommunicationTest
            // 
            resources.ApplyResources(this.simpleButtonCommunicationTest, "simpleButtonCommunicationTest");
            this.simpleButtonCommunicationTest.Name = "simpleButtonCommunicationTest";
            this.simpleButtonCommunicationTest.Click += new System.EventHandler(this.SimpleButtonCommunicationTest_Click);
            // 
            // simpleButtonChangeSource
            // 
            resources.ApplyResources(this.simpleButtonChangeSource, "simpleButtonChangeSource");
            this.simpleButtonChangeSource.Name = "simpleButtonChangeSource";
            this.simpleButtonChangeSource.Click += new System.EventHandler(this.SimpleButtonChangeSource_Click);
            // 
            // Form_CommunicationSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_CommunicationSetting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_CommunicationSetting_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Base for the COMMGR, TCP and UART panels. A panel never changes the form itself: it raises
    /// OnRequireClose or OnRequireChangingConnectivityOption, and reads settings through
    /// OnGetConnectorSetting.
    /// </summary>
    [System.ComponentModel.TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<UserControlRightSide, DevExpress.XtraEditors.XtraUserControl>))]
    internal abstract class UserControlRightSide : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Only use it when program is initializing
        /// </summary>
        internal abstract Form_CommunicationSetting.ConnectivityOption WhoAmI { get; }
        /// <summary>
        /// Redraw sets this for the shown panel; hidden panels are reset to Guid.Empty.
        /// </summary>
        internal abstract Guid NodeId { get; set; }

        internal event Action OnRequireClose;
        internal event Action<Form_CommunicationSetting.ConnectivityOption> OnRequireChangingConnectivityOption;
        /// <summary>
        /// Only for immutable data member, otherwise the bind method would fail because it always remembers the old value
        /// </summary>
        internal event Func<Guid, ConnectorSetting> OnGetConnectorSetting;

        /// <summary>
        /// The lookup that lists the connectivity options; each subclass supplies its own editor.
        /// </summary>
        protected abstract DevExpress.XtraEditors.LookUpEdit LookUpEditConnectivityOption { get; }

        /// <summary>
        /// Fills the lookup with the given options by display name and selects this panel's own
        /// option. It then hooks EditValueChanging, which turns a user's choice into a request to
        /// the form.
        /// </summary>
        public void PutConnectivityOption(IList<Form_CommunicationSetting.ConnectivityOption> connectivityOptionList)
        {
            var keyValueList = connectivityOptionList.ToKeyValuePairListByDisplayName();

            SolsaVel.Common.Utility.UtilityView.SetLookUpEditAsComboBox(this.LookUpEditConnectivityOption, keyValueList);
            this.LookUpEditConnectivityOption.EditValue = this.WhoAmI;
            this.LookUpEditConnectivityOption.EditValueChanging += this.LookUpEditConnectivityOption_EditValueChanging;
        }

        public abstract void Redraw();
        public abstract void RemoveConnectivityOptionUi();

        public void FocusConnectivityOption()
        {
            this.LookUpEditConnectivityOption.Focus();
        }
        
        protected ConnectorSetting InvokeGetConnectorSetting(Guid nodeId)
        {
            // Returns null when no handler is attached.
            return this.OnGetConnectorSetting?.Invoke(nodeId);
        }

        protected void RaiseNotify_OnRequireClose()
        {
            this.OnRequireClose?.Invoke();
        }

        /// <summary>
        /// Called on every hidden panel each time Redraw shows a different source.
        /// </summary>
        public abstract void ClearDataBindings();
        
        protected void LookUpEditConnectivityOption_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            // The new value is parsed from its string form back into a ConnectivityOption. For
            // example, choosing TCP in the COMMGR panel raises the request with TCP, and the form
            // then docks the TCP panel.
            var newOption = (Form_CommunicationSetting.ConnectivityOption)Enum.Parse(typeof(Form_CommunicationSetting.ConnectivityOption), e.NewValue.ToString());
            if (newOption != this.WhoAmI)
            {
                this.OnRequireChangingConnectivityOption?.Invoke(newOption);
            }

            // The change is always cancelled, so this lookup keeps showing WhoAmI; only the form's
            // source swap changes which panel is visible.
            e.Cancel = true;
        }

        /// <summary>
        /// The form calls this on each entry of _rightSideControls while closing.
        /// </summary>
        public abstract void Destroy();
    }
}

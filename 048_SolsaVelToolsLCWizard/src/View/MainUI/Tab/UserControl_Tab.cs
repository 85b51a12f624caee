/*
 * Hosts a DevExpress tab control in which each tab holds the page controls from one dictionary
 * passed to AddPages. The tab's name and caption come from the PageName of the first page in that
 * dictionary. AddPage then places every page of the dictionary inside the new tab. When the user
 * switches tabs, the first control on the selected tab is cast to UserControl_TabPage and asked to
 * update its focus, so every tab must hold at least one such page.
 */
using SolsaVel.Common.CustomUI.Appearance;
using DevExpress.XtraTab;
using System.Drawing;
using SolsaVel.Tools.LCWizard.Common;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace SolsaVel.Tools.LCWizard.View.MainUI.Tab {
    internal sealed class UserControl_Tab : UserControl {

        private Dictionary<DataSource, XtraTabPage> _tabMap;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private DevExpress.XtraTab.XtraTabControl xtraTabControl;

        public UserControl_Tab() {
            this.InitializeComponent();
            this._tabMap = new Dictionary<DataSource, XtraTabPage>();
        }

        private int TabIds {
            get;
            set;
        }

        public void AddPages(List<Dictionary<DataSource, UserControl_TabPage>> pageList) {

            foreach (var tabPageMap in pageList) {
                // Each dictionary must contain at least one page, because indexing [0] on an empty
                // value list throws. Only the first page's name is used, even when the dictionary
                // holds several pages.
                AddPage(tabPageMap.Values.ToList()[0].PageName, tabPageMap);
            }
        }

        private void AddPage(string pageName, Dictionary<DataSource, UserControl_TabPage> tabPageMap) {

            //1. create XtraTabPage.
            var group = new XtraTabPage() {
                Name = pageName,
                Text = pageName,
                Dock = DockStyle.Fill
            };
            // These header colours apply to the whole tab control, not to the new tab, so each
            // call sets the same values again.
            xtraTabControl.AppearancePage.HeaderActive.BackColor = AutoColorDefine.FromSkin.TAB_HEADER_ACTIVE_COLOR;
            xtraTabControl.AppearancePage.HeaderHotTracked.BackColor = Color.FromArgb(253, 245, 199);

            //2. insert tap pages into xtra tab page.
            foreach (var keyvalue in tabPageMap) {
                // Every page is added to the same tab page in dictionary enumeration order.
                group.Controls.Add(keyvalue.Value);
            }

            //3. Add xtra tab page to the XtraTabControl.
            this.xtraTabControl.TabPages.Add(group);
        }

        #region --- Event Function ---

        /// <summary>
        /// Only Controls[0] gets UpdateFocus. A tab whose first control is not a
        /// UserControl_TabPage makes the cast throw.
        /// </summary>
        private void XtraTabControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e) {

            ((UserControl_TabPage)e.Page.Controls[0])?.UpdateFocus();
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region --- Component Designer generated code ---

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {

            this.xtraTabControl = new DevExpress.XtraTab.XtraTabControl();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).BeginInit();
            this.SuspendLayout();
            // 
            // xtraTabControl
            // 
            this.xtraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControl.Name = "xtraTabControl";
            this.xtraTabControl.Size = new System.Drawing.Size(620, 410);
            this.xtraTabControl.TabIndex = 0;
            this.xtraTabControl.Transition.AllowTransition = DevExpress.Utils.DefaultBoolean.True;
            this.xtraTabControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.XtraTabControl_SelectedPageChanged);
            // 
            // UserControl_Tab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControl);
            this.Name = "UserControl_Tab";
            this.Size = new System.Drawing.Size(620, 410);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

using AxRoutingTreeLib;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Communication.UI.RoutingTree.Component
{
    public partial class RoutingTreeControl : UserControl
    {
        /// <summary>
        /// Get the scan mode of the tree: 1-ENABLE; 2-DISABLE
        /// </summary>
        public int Mode
        {
            // Forwards directly to the ActiveX control with no range check.
            get
            {
                return axRoutingTree.Mode;
            }
            set
            {
                this.axRoutingTree.Mode = value;
            }
        }

        public RoutingTreeControl()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates axRoutingTree.
            this.Mode = (int)RoutingTreeScanMode.Disable;
        }
        /// <summary>
        /// Finalize the file memory resources.
        /// </summary>
        ~RoutingTreeControl()
        {
            this.axRoutingTree = null;
        }
        
        /// <summary>
        /// RoutingTreeControl_HandleDestroyed
        /// </summary>
        /// <param name="sender">fire by the sender</param>
        /// <param name="e">event args</param>
        private void RoutingTreeControl_HandleDestroyed(object sender, EventArgs e)
        {
            // After the handle is destroyed, the reference is dropped and the methods below cannot
            // reach the tree.
            this.axRoutingTree = null;
            GC.Collect();
        }

        /// <summary>
        /// Call the close method of the tree when the form is closed
        /// </summary>
        /// <param name="sender">fire by the sender</param>
        /// <param name="e">event args</param>
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.axRoutingTree.Close(false);
        }

        /// <summary>
        /// When the control is loaded, the RoutingTree is displayed so that the user can select a device
        /// </summary>
        /// <param name="sender">fire by the sender</param>
        /// <param name="e">event args</param>
        private void RoutingTreeControl_Load(object sender, EventArgs e)
        {
            // tree view only has client role
            this.Mode = (int)RoutingTreeScanMode.Disable;
           
            // If Open fails, the user sees a warning but the control stays loaded.
            if (!this.axRoutingTree.Open())
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_ROUTINGSETTING_PERMISSION_MISMATCH"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), System.Windows.MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Reset the OCX size when the UserControl size is changed
        /// </summary>
        /// <param name="sender">fire by the sender</param>
        /// <param name="e">event args</param>
        private void RoutingTreeControl_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the ActiveX control the same size as its host.
            this.axRoutingTree.Size = this.Size; 
        }

        /// <summary>
        /// Get the path of the selected device
        /// </summary>
        /// <returns>The path string</returns>
        public string GetPath()
        {
            // The view model checks this string for "CommCard" to decide whether parent info
            // applies.
            return this.axRoutingTree.GetSelection();
        }

        /// <summary>
        /// Set the device to be selected
        /// </summary>
        /// <param name="path">Path to be selected</param>
        public void SetPath(string path)
        {
            this.axRoutingTree.SetSelection(path);
        }

        /// <summary>
        /// Get the product code of the device
        /// </summary>
        /// <returns>The Product Code of the device, e.g.IFD9506</returns>
        public string GetDeviceProductCode()
        {
            // The value is returned unchanged, and null passes through.
            return this.axRoutingTree.GetProductCode();
        }

        /// <summary>
        /// Get the firmware version of the device
        /// </summary>
        /// <returns>The firmware version of the device, e.g.01.00.00</returns>
        public string GetDeviceFirmwareVersion()
        {
            return this.axRoutingTree.GetProductFWVer();
        }

        /// <summary>
        /// Get the product code of the parent node.
        /// </summary>
        /// <returns>Product code of the device.</returns>
        public string GetParentNodeProductCode()
        {
            // Read only for communication-card nodes.
            return this.axRoutingTree.GetParentCode();
        }

        /// <summary>
        /// Get the firmware version of the parent node.
        /// </summary>
        /// <returns>Firmware version of the device.</returns>
        public string GetParentNodeFirmwareVersion()
        {
            return this.axRoutingTree.GetParentFWVer();
        }

        /// <summary>
        /// Release the OCX resource
        /// </summary>
        /// <param name="disposing">The bool value wheater disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The ActiveX control is in Controls, so it is disposed through the base class.
            base.Dispose( disposing );
        }
    }

    /// <summary>
    /// Defines the routing tree scan mode.
    /// </summary>
    [Flags]
    public enum RoutingTreeScanMode : int
    {
        /// <summary>
        /// The mode is enable.
        /// </summary>
        Enable = 1,
        /// <summary>
        /// The mode is disable.
        /// </summary>
        Disable = 2,
        DisplayCommgrPath
    }
}

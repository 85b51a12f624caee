// Adapted from 009 (./Forms/Forms.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using SolsaVel.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.Utils;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
    /// <summary>
    /// Scan form
    /// </summary>
    public class Form_Scan : MyRestoreXtraForm
    {
        /// <summary>
        /// Designer
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="usercontrol">Hosted user control</param>
        public Form_Scan(UserControl usercontrol)
        {
            this.InitializeComponent();
            // Replaces the icon set by InitializeComponent with the scan bitmap converted to an
            // icon handle.
            this.Icon = Icon.FromHandle(((System.Drawing.Bitmap)Resources.scan_16x16).GetHicon());
            // The hosted control is added after InitializeComponent and fills the whole client
            // area; this form does nothing more to manage it.
            Controls.Add(usercontrol);
            usercontrol.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Close form
        /// </summary>
        public void FormClose()
        {
            // Public so that the hosted panel, which has no other link to this window, can close
            // it.
            this.Close();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Component view
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Scan));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_Scan.IconOptions.Icon")));
            this.Name = "Form_Scan";
            this.ResumeLayout(false);
        }
    }

}

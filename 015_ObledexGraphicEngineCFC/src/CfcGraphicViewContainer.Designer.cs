using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using SolsaVel.Programming.CFC;
namespace Obledex.GraphicEngine.CFC
{
    public class CfcGraphicViewContainer : UserControl
    {
        private CfcGraphicControl cfcGraphicControl;
        private bool _isOnDisposing;
        private System.ComponentModel.IContainer components;
        private string _cultureName = String.Empty;
        public CfcGraphicViewContainer(SolsaVel.Programming.CFC.CFCWorkSheetEx worksheet, bool isApplicationInvoke)
        {
            this.IsApplicationInvoke = isApplicationInvoke;
            this._cultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
            this.InitializeComponent();
            this.LoadCfcGraphicControl(worksheet);
            this.cfcGraphicControl.Designer.Invalidate(true);
        }

        // 供應用程式開啟模式使用 | _IsApplicationInvoke _隱藏程式集工具列
        public bool IsApplicationInvoke { get; }

        public CfcGraphicControl GraphicControl
        {
            get { return this.cfcGraphicControl; }
        }

        public string CultureName
        {
            set
            {
                this.ChangeLanguage(value);
            }
            get
            {
                return this._cultureName;
            }
        }

        public void ChangeLanguage(string cultureName)
        {
            try
            {
                if (!string.IsNullOrEmpty(cultureName))
                {
                    CultureInfo ci = new CultureInfo(cultureName);
                    this._cultureName = cultureName;
                    CultureInfo.DefaultThreadCurrentUICulture = ci;

                    if (!System.Globalization.CultureInfo.CurrentCulture.Name.Equals(cultureName) ||
                        !System.Globalization.CultureInfo.CurrentUICulture.Name.Equals(cultureName))
                    {
                        System.Threading.Thread.CurrentThread.CurrentCulture = ci;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
                    }
                }
            }
            catch { }
        }

        public void ReloadControl()
        {
            Controller orgController = cfcGraphicControl.Controller;

            if (cfcGraphicControl != null)
            {
                cfcGraphicControl.Dispose();
            }

            this.Controls.Remove(cfcGraphicControl);
            cfcGraphicControl = null;

            this.ReloadControl(orgController);

            orgController.ResetGraphicControl(cfcGraphicControl);
            this.cfcGraphicControl.Designer.Invalidate(true);
        }
        public void ReloadByWorksheet(SolsaVel.Programming.CFC.CFCWorkSheetEx workSheet)
        {
            GraphicParameters graphicParameters = cfcGraphicControl.Controller.GraphicParameters as GraphicParameters;
            Controller controller = new Controller(workSheet, this.cfcGraphicControl, graphicParameters);
            if (cfcGraphicControl != null)
            {
                cfcGraphicControl.Dispose();
            }

            this.Controls.Remove(cfcGraphicControl);
            cfcGraphicControl = null;

            this.ReloadControl(controller);
            controller.ResetGraphicControl(cfcGraphicControl);
        }

        protected virtual void OnDisposing()
        {
            if (this._isOnDisposing == false)
            {
                this._isOnDisposing = true;
                this.cfcGraphicControl.Controller?.Dispose();
                this.cfcGraphicControl.Controller = null;
            }

            this.cfcGraphicControl = null;
        }

        #region 初始化
        /// <summary> 
        ///  在此處執行初始化
        /// </summary>
        private void LoadCfcGraphicControl(SolsaVel.Programming.CFC.CFCWorkSheetEx worksheet)
        {
            this.cfcGraphicControl = new CfcGraphicControl(worksheet);
            this.cfcGraphicControl.AutoScroll = true;
            this.cfcGraphicControl.AutoScrollMinSize = new System.Drawing.Size(100, 100);
            this.cfcGraphicControl.BackColor = System.Drawing.SystemColors.Window;
            this.cfcGraphicControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cfcGraphicControl.Designer.Document.LinkType = Dalssoft.DiagramNet.LinkType.Orthogonal;
            if (this.IsApplicationInvoke) this.cfcGraphicControl.SetToolBarVisible(false);
            this.Controls.Add(this.cfcGraphicControl);
        }
        private void ReloadControl(Controller controller)
        {
            this.cfcGraphicControl = new CfcGraphicControl(controller);
            this.cfcGraphicControl.AutoScroll = true;
            this.cfcGraphicControl.AutoScrollMinSize = new System.Drawing.Size(100, 100);
            this.cfcGraphicControl.BackColor = System.Drawing.SystemColors.Window;
            this.cfcGraphicControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cfcGraphicControl.Designer.Document.LinkType = Dalssoft.DiagramNet.LinkType.Orthogonal;
            if (this.IsApplicationInvoke) this.cfcGraphicControl.SetToolBarVisible(false);
            this.Controls.Add(this.cfcGraphicControl);
        }
        /// <summary> 清除任何使用中的資源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            this.OnDisposing();

            base.Dispose(disposing);
        }

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CfcGraphicViewContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Name = "CfcGraphicViewContainer";
            this.ResumeLayout(false);
        }
        #endregion
    }
}

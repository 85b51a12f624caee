namespace PelreLin.DranoVel.Communication.UI.RoutingTree.Component
{
    partial class RoutingTreeControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoutingTreeControl));
            this.axRoutingTree = new AxRoutingTreeLib.AxRoutingTree();
            ((System.ComponentModel.ISupportInitialize)(this.axRoutingTree)).BeginInit();
            this.SuspendLayout();
            // 
            // axRoutingTree
            // 
            this.axRoutingTree.Enabled = true;
            this.axRoutingTree.Location = new System.Drawing.Point(3, 3);
            this.axRoutingTree.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.axRoutingTree.Name = "axRoutingTree";
            this.axRoutingTree.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axRoutingTree.OcxState")));
            this.axRoutingTree.Size = new System.Drawing.Size(299, 136);
            this.axRoutingTree.TabIndex = 0;
            // 
            // RoutingTreeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axRoutingTree);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "RoutingTreeControl";
            this.Size = new System.Drawing.Size(304, 145);
            this.Load += new System.EventHandler(this.RoutingTreeControl_Load);
            this.SizeChanged += new System.EventHandler(this.RoutingTreeControl_SizeChanged);
            this.HandleDestroyed += new System.EventHandler(this.RoutingTreeControl_HandleDestroyed);
            ((System.ComponentModel.ISupportInitialize)(this.axRoutingTree)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private AxRoutingTreeLib.AxRoutingTree axRoutingTree;
    }
}

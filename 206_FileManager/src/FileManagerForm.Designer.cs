namespace FileManager
{
    partial class FileManagerForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileManagerForm));
            this.wizardControl = new DevExpress.XtraWizard.WizardControl();
            this.simpleButton_BackToMenu = new DevExpress.XtraEditors.SimpleButton();
            this.wizardPage_Welcome = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.simpleButton_ResetToEmpty = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_ResetToDefault = new DevExpress.XtraEditors.SimpleButton();
            this.radioGroup_Action = new DevExpress.XtraEditors.RadioGroup();
            this.wizardPage_ChooseType = new DevExpress.XtraWizard.WizardPage();
            this.radioGroup_ChooseFileType = new DevExpress.XtraEditors.RadioGroup();
            this.label_PreimportNotice = new System.Windows.Forms.Label();
            this.wizardPage_Completion = new DevExpress.XtraWizard.CompletionWizardPage();
            this.memoEdit1 = new DevExpress.XtraEditors.MemoEdit();
            this.wizardPage_Browse = new DevExpress.XtraWizard.WizardPage();
            this.textEdit_directory = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_file = new DevExpress.XtraEditors.TextEdit();
            this.simpleButton_BrowseFolder = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_BrowseFile = new DevExpress.XtraEditors.SimpleButton();
            this.radioGroup_Import = new DevExpress.XtraEditors.RadioGroup();
            this.labelSelectFolderDescription = new System.Windows.Forms.Label();
            this.wizardPage_ReadingInfomation = new DevExpress.XtraWizard.WizardPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label_PreImport = new System.Windows.Forms.Label();
            this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.wizardPage_List = new DevExpress.XtraWizard.WizardPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.searchControl1 = new DevExpress.XtraEditors.SearchControl();
            this.treeList1 = new SolsaVel.Common.CustomUI.MyRowMergeTreeList();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItemExpandAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).BeginInit();
            this.wizardControl.SuspendLayout();
            this.wizardPage_Welcome.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_Action.Properties)).BeginInit();
            this.wizardPage_ChooseType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_ChooseFileType.Properties)).BeginInit();
            this.wizardPage_Completion.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).BeginInit();
            this.wizardPage_Browse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_directory.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_file.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_Import.Properties)).BeginInit();
            this.wizardPage_ReadingInfomation.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
            this.wizardPage_List.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Controls.Add(this.simpleButton_BackToMenu);
            this.wizardControl.Controls.Add(this.wizardPage_Welcome);
            this.wizardControl.Controls.Add(this.wizardPage_ChooseType);
            this.wizardControl.Controls.Add(this.wizardPage_Completion);
            this.wizardControl.Controls.Add(this.wizardPage_Browse);
            this.wizardControl.Controls.Add(this.wizardPage_ReadingInfomation);
            this.wizardControl.Controls.Add(this.wizardPage_List);
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.wizardPage_Welcome,
            this.wizardPage_ChooseType,
            this.wizardPage_Browse,
            this.wizardPage_ReadingInfomation,
            this.wizardPage_List,
            this.wizardPage_Completion});
            this.wizardControl.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.WizardControl_NextClick);
            this.wizardControl.PrevClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.WizardControl_PrevClick);
            this.wizardControl.CustomizeCommandButtons += new DevExpress.XtraWizard.WizardCustomizeCommandButtonsEventHandler(this.WizardControl_CustomizeCommandButtons);
            // 
            // simpleButton_BackToMenu
            // 
            resources.ApplyResources(this.simpleButton_BackToMenu, "simpleButton_BackToMenu");
            this.simpleButton_BackToMenu.Name = "simpleButton_BackToMenu";
            this.simpleButton_BackToMenu.Click += new System.EventHandler(this.SimpleButton_BackToMenu_Click);
            // 
            // wizardPage_Welcome
            // 
            this.wizardPage_Welcome.Controls.Add(this.simpleButton_ResetToEmpty);
            this.wizardPage_Welcome.Controls.Add(this.simpleButton_ResetToDefault);
            this.wizardPage_Welcome.Controls.Add(this.radioGroup_Action);
            this.wizardPage_Welcome.Name = "wizardPage_Welcome";
            resources.ApplyResources(this.wizardPage_Welcome, "wizardPage_Welcome");
            // 
            // simpleButton_ResetToEmpty
            // 
            resources.ApplyResources(this.simpleButton_ResetToEmpty, "simpleButton_ResetToEmpty");
            this.simpleButton_ResetToEmpty.Name = "simpleButton_ResetToEmpty";
            this.simpleButton_ResetToEmpty.Click += new System.EventHandler(this.SimpleButton_ResetToEmpty_Click);
            // 
            // simpleButton_ResetToDefault
            // 
            resources.ApplyResources(this.simpleButton_ResetToDefault, "simpleButton_ResetToDefault");
            this.simpleButton_ResetToDefault.Name = "simpleButton_ResetToDefault";
            this.simpleButton_ResetToDefault.Click += new System.EventHandler(this.SimpleButton_ResetToDefault_Click);
            // 
            // radioGroup_Action
            // 
            resources.ApplyResources(this.radioGroup_Action, "radioGroup_Action");
            this.radioGroup_Action.Name = "radioGroup_Action";
            // 
            // wizardPage_ChooseType
            // 
            this.wizardPage_ChooseType.Controls.Add(this.radioGroup_ChooseFileType);
            this.wizardPage_ChooseType.Controls.Add(this.label_PreimportNotice);
            resources.ApplyResources(this.wizardPage_ChooseType, "wizardPage_ChooseType");
            this.wizardPage_ChooseType.Name = "wizardPage_ChooseType";
            // 
            // radioGroup_ChooseFileType
            // 
            resources.ApplyResources(this.radioGroup_ChooseFileType, "radioGroup_ChooseFileType");
            this.radioGroup_ChooseFileType.Name = "radioGroup_ChooseFileType";
            this.radioGroup_ChooseFileType.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.radioGroup_ChooseFileType.Properties.Appearance.Options.UseBackColor = true;
            this.radioGroup_ChooseFileType.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // 
            // label_PreimportNotice
            // 
            resources.ApplyResources(this.label_PreimportNotice, "label_PreimportNotice");
            this.label_PreimportNotice.Name = "label_PreimportNotice";
            // 
            // wizardPage_Completion
            // 
            this.wizardPage_Completion.Controls.Add(this.memoEdit1);
            this.wizardPage_Completion.Name = "wizardPage_Completion";
            resources.ApplyResources(this.wizardPage_Completion, "wizardPage_Completion");
            // 
            // memoEdit1
            // 
            resources.ApplyResources(this.memoEdit1, "memoEdit1");
            this.memoEdit1.Name = "memoEdit1";
            // 
            // wizardPage_Browse
            // 
            this.wizardPage_Browse.Controls.Add(this.textEdit_directory);
            this.wizardPage_Browse.Controls.Add(this.textEdit_file);
            this.wizardPage_Browse.Controls.Add(this.simpleButton_BrowseFolder);
            this.wizardPage_Browse.Controls.Add(this.simpleButton_BrowseFile);
            this.wizardPage_Browse.Controls.Add(this.radioGroup_Import);
            this.wizardPage_Browse.Controls.Add(this.labelSelectFolderDescription);
            resources.ApplyResources(this.wizardPage_Browse, "wizardPage_Browse");
            this.wizardPage_Browse.Name = "wizardPage_Browse";
            // 
            // textEdit_directory
            // 
            this.textEdit_directory.AllowDrop = true;
            resources.ApplyResources(this.textEdit_directory, "textEdit_directory");
            this.textEdit_directory.Name = "textEdit_directory";
            this.textEdit_directory.Properties.ReadOnly = true;
            // 
            // textEdit_file
            // 
            this.textEdit_file.AllowDrop = true;
            resources.ApplyResources(this.textEdit_file, "textEdit_file");
            this.textEdit_file.Name = "textEdit_file";
            this.textEdit_file.Properties.ReadOnly = true;
            this.textEdit_file.DragDrop += new System.Windows.Forms.DragEventHandler(this.TextEdit_file_DragDrop);
            this.textEdit_file.DragEnter += new System.Windows.Forms.DragEventHandler(this.TextEdit_file_DragEnter);
            // 
            // simpleButton_BrowseFolder
            // 
            resources.ApplyResources(this.simpleButton_BrowseFolder, "simpleButton_BrowseFolder");
            this.simpleButton_BrowseFolder.Name = "simpleButton_BrowseFolder";
            this.simpleButton_BrowseFolder.Click += new System.EventHandler(this.SimpleButton_BrowseFolder_Click);
            // 
            // simpleButton_BrowseFile
            // 
            resources.ApplyResources(this.simpleButton_BrowseFile, "simpleButton_BrowseFile");
            this.simpleButton_BrowseFile.Name = "simpleButton_BrowseFile";
            this.simpleButton_BrowseFile.Click += new System.EventHandler(this.SimpleButton_BrowseFile_Click);
            // 
            // radioGroup_Import
            // 
            resources.ApplyResources(this.radioGroup_Import, "radioGroup_Import");
            this.radioGroup_Import.Name = "radioGroup_Import";
            this.radioGroup_Import.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.radioGroup_Import.Properties.Appearance.Options.UseBackColor = true;
            this.radioGroup_Import.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.radioGroup_Import.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroup_Import.Properties.Items"), resources.GetString("radioGroup_Import.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroup_Import.Properties.Items2"), resources.GetString("radioGroup_Import.Properties.Items3"))});
            this.radioGroup_Import.SelectedIndexChanged += new System.EventHandler(this.RadioGroup_Import_SelectedIndexChanged);
            // 
            // labelSelectFolderDescription
            // 
            resources.ApplyResources(this.labelSelectFolderDescription, "labelSelectFolderDescription");
            this.labelSelectFolderDescription.Name = "labelSelectFolderDescription";
            // 
            // wizardPage_ReadingInfomation
            // 
            this.wizardPage_ReadingInfomation.Controls.Add(this.tableLayoutPanel1);
            this.wizardPage_ReadingInfomation.Name = "wizardPage_ReadingInfomation";
            resources.ApplyResources(this.wizardPage_ReadingInfomation, "wizardPage_ReadingInfomation");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label_PreImport, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.progressBar, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label_PreImport
            // 
            resources.ApplyResources(this.label_PreImport, "label_PreImport");
            this.label_PreImport.Name = "label_PreImport";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Properties.ShowTitle = true;
            this.progressBar.Properties.Step = 1;
            // 
            // wizardPage_List
            // 
            this.wizardPage_List.Controls.Add(this.tableLayoutPanel2);
            this.wizardPage_List.Name = "wizardPage_List";
            resources.ApplyResources(this.wizardPage_List, "wizardPage_List");
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel7, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.treeList1, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.searchControl1, 2, 0);
            this.tableLayoutPanel7.Controls.Add(this.labelControl1, 1, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // searchControl1
            // 
            resources.ApplyResources(this.searchControl1, "searchControl1");
            this.searchControl1.Client = this.treeList1;
            this.searchControl1.Name = "searchControl1";
            this.searchControl1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl1.Properties.Client = this.treeList1;
            this.searchControl1.Properties.NullValuePrompt = resources.GetString("searchControl1.Properties.NullValuePrompt");
            // 
            // treeList1
            // 
            this.treeList1.AlwaysExpanded = false;
            resources.ApplyResources(this.treeList1, "treeList1");
            this.treeList1.Name = "treeList1";
            this.treeList1.OptionsBehavior.SmartMouseHover = false;
            this.treeList1.OptionsCustomization.AllowColumnMoving = false;
            this.treeList1.OptionsCustomization.AllowFilter = false;
            this.treeList1.OptionsCustomization.AllowSort = false;
            this.treeList1.OptionsFilter.ExpandNodesOnFiltering = true;
            this.treeList1.OptionsFilter.FilterMode = DevExpress.XtraTreeList.FilterMode.EntireBranch;
            this.treeList1.OptionsMenu.EnableColumnMenu = false;
            this.treeList1.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeList1.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeList1.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeList1.OptionsView.AllowHorizontalMerge = true;
            this.treeList1.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeList1.AllowMergeRowCells += new SolsaVel.Common.CustomUI.AllowMergeRowCellsEventHandler(this.TreeList1_AllowMergeRowCells);
            this.treeList1.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeList1_CustomNodeCellEdit);
            this.treeList1.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeList1_NodeCellStyle);
            this.treeList1.CustomColumnDisplayText += new DevExpress.XtraTreeList.CustomColumnDisplayTextEventHandler(this.TreeList1_CustomColumnDisplayText);
            this.treeList1.CustomDrawColumnHeader += new DevExpress.XtraTreeList.CustomDrawColumnHeaderEventHandler(this.TreeList1_CustomDrawColumnHeader);
            this.treeList1.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeList1_CustomDrawNodeCell);
            this.treeList1.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeList1_ShowingEditor);
            this.treeList1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeList1_MouseClick);
            this.treeList1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeList1_MouseUp);
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpandAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapseAll)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // barButtonItemExpandAll
            // 
            resources.ApplyResources(this.barButtonItemExpandAll, "barButtonItemExpandAll");
            this.barButtonItemExpandAll.Id = 0;
            this.barButtonItemExpandAll.Name = "barButtonItemExpandAll";
            this.barButtonItemExpandAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExpandAll_ItemClick);
            // 
            // barButtonItemCollapseAll
            // 
            resources.ApplyResources(this.barButtonItemCollapseAll, "barButtonItemCollapseAll");
            this.barButtonItemCollapseAll.Id = 1;
            this.barButtonItemCollapseAll.Name = "barButtonItemCollapseAll";
            this.barButtonItemCollapseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCollapseAll_ItemClick);
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemExpandAll,
            this.barButtonItemCollapseAll});
            this.barManager1.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager1;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager1;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager1;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager1;
            // 
            // FileManagerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("FileManagerForm.IconOptions.Icon")));
            this.Name = "FileManagerForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FileManagerForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).EndInit();
            this.wizardControl.ResumeLayout(false);
            this.wizardPage_Welcome.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_Action.Properties)).EndInit();
            this.wizardPage_ChooseType.ResumeLayout(false);
            this.wizardPage_ChooseType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_ChooseFileType.Properties)).EndInit();
            this.wizardPage_Completion.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).EndInit();
            this.wizardPage_Browse.ResumeLayout(false);
            this.wizardPage_Browse.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_directory.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_file.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_Import.Properties)).EndInit();
            this.wizardPage_ReadingInfomation.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
            this.wizardPage_List.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraWizard.WizardControl wizardControl;
        private DevExpress.XtraWizard.WelcomeWizardPage wizardPage_Welcome;
        private DevExpress.XtraWizard.WizardPage wizardPage_ChooseType;
        private DevExpress.XtraEditors.RadioGroup radioGroup_Action;
        private DevExpress.XtraEditors.SimpleButton simpleButton_ResetToEmpty;
        private DevExpress.XtraEditors.SimpleButton simpleButton_ResetToDefault;
        private DevExpress.XtraEditors.RadioGroup radioGroup_ChooseFileType;
        private System.Windows.Forms.Label label_PreimportNotice;
        private DevExpress.XtraWizard.WizardPage wizardPage_Browse;
        public DevExpress.XtraEditors.TextEdit textEdit_directory;
        public DevExpress.XtraEditors.TextEdit textEdit_file;
        private DevExpress.XtraEditors.SimpleButton simpleButton_BrowseFolder;
        private DevExpress.XtraEditors.SimpleButton simpleButton_BrowseFile;
        private DevExpress.XtraEditors.RadioGroup radioGroup_Import;
        private System.Windows.Forms.Label labelSelectFolderDescription;
        private DevExpress.XtraWizard.WizardPage wizardPage_ReadingInfomation;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label_PreImport;
        public DevExpress.XtraEditors.ProgressBarControl progressBar;
        private DevExpress.XtraWizard.WizardPage wizardPage_List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        public SolsaVel.Common.CustomUI.MyRowMergeTreeList treeList1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        public DevExpress.XtraEditors.SearchControl searchControl1;
        public DevExpress.XtraEditors.LabelControl labelControl1;
        public DevExpress.XtraEditors.SimpleButton simpleButton_BackToMenu;
        public DevExpress.XtraEditors.MemoEdit memoEdit1;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpandAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapseAll;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        public DevExpress.XtraWizard.CompletionWizardPage wizardPage_Completion;
    }
}

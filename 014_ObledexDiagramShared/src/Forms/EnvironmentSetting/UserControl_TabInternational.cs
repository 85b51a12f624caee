/*
 * Language tab: fills a lookup with every EnvironmentSettingLanguage by display name, selects the
 * stored NewLanguage, and writes the selection back to
 * EnvironmentSettingInfo.Instance.InternationalInfo on Save. CheckLanguageChange compares against
 * the stored value, so it has to run before Save overwrites it.
 */
using DevExpress.XtraEditors;
using SolsaVel.Common.CustomUI;
using SolsaVel.Define;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obledex.Diagram.Shared.Forms.EnvironmentSetting
{

    [EnvironmentSettingAttribute(TabSortIndex = "1")]
    internal sealed class UserControl_TabInternational : XtraUserControl, IEnvironmentSetting
    {
        public UserControl_TabInternational()
        {
            this.InitializeComponent();
            this.NodeName = this.groupControl1.Text;
            var languageList = EnumExtension.GetEnumList<EnvironmentSettingLanguage>();
            var displayItemList = languageList.ToKeyValuePairListByDisplayName();
            UtilityView.SetLookUpEditAsComboBox(this.comboBoxEditLanguage, displayItemList);
            this.comboBoxEditLanguage.EditValue = EnvironmentSettingInfo.Instance.InternationalInfo.NewLanguage;
        }

        public string NodeName { get; set; }

        public void Save()
        {
            // This is a nullable cast followed by .Value: if EditValue is null or not an
            // EnvironmentSettingLanguage, .Value throws InvalidOperationException.
            EnvironmentSettingInfo.Instance.InternationalInfo.NewLanguage = (this.comboBoxEditLanguage.EditValue as EnvironmentSettingLanguage?).Value;
            return;
        }

        public void CheckLanguageChange()
        {
            var newLanguage = (this.comboBoxEditLanguage.EditValue as EnvironmentSettingLanguage?).Value;
            // The information message appears only when the selection differs from the stored
            // NewLanguage; nothing is written here.
            if (!EnvironmentSettingInfo.Instance.InternationalInfo.NewLanguage.Equals(newLanguage))
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.ConfirmLanguageChange, Common.Information);
                return;
            }
        }

        public void SetDefault()
        {
            // Maps the current thread's UI culture name to a supported language and only selects
            // it; the stored setting changes on Save.
            InternationalInfo.ConvertCultureNameToSupportedCultureInfo(System.Threading.Thread.CurrentThread.CurrentUICulture.Name, out var supportedLanguages, out System.Globalization.CultureInfo supportedCultureInfo);
            this.comboBoxEditLanguage.EditValue = supportedLanguages;
        }

        private System.ComponentModel.IContainer components;
        private GroupControl groupControl1;
        private LabelControl labelControl1;
        private LookUpEdit comboBoxEditLanguage;

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true and it is not null; the base
            // class disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_TabInternational));
            this.groupControl1 = new GroupControl();
            this.labelControl1 = new LabelControl();
            this.comboBoxEditLanguage = new LookUpEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLanguage.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Controls.Add(this.comboBoxEditLanguage);
            this.groupControl1.Name = "groupControl1";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // comboBoxEditLanguage
            // 
            resources.ApplyResources(this.comboBoxEditLanguage, "comboBoxEditLanguage");
            this.comboBoxEditLanguage.Name = "comboBoxEditLanguage";
            this.comboBoxEditLanguage.Properties.AccessibleDescription = resources.GetString("comboBoxEditLanguage.Properties.AccessibleDescription");
            this.comboBoxEditLanguage.Properties.AccessibleName = resources.GetString("comboBoxEditLanguage.Properties.AccessibleName");
            this.comboBoxEditLanguage.Properties.AutoHeight = ((bool)(resources.GetObject("comboBoxEditLanguage.Properties.AutoHeight")));
            this.comboBoxEditLanguage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditLanguage.Properties.Buttons"))))});
            this.comboBoxEditLanguage.Properties.NullValuePrompt = resources.GetString("comboBoxEditLanguage.Properties.NullValuePrompt");
            this.comboBoxEditLanguage.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("comboBoxEditLanguage.Properties.NullValuePromptShowForEmptyValue")));
            this.comboBoxEditLanguage.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // UserControl_TabInternational
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl1);
            this.Name = "UserControl_TabInternational";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLanguage.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

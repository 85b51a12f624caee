// Stand-in for DevExpress XtraWizard: the pages of a wizard: a title and description, and which wizard buttons they allow.
using System.Windows.Forms;

namespace DevExpress.XtraWizard
{
    public class BaseWizardPage : Panel
    {
        bool allowNext = true, allowBack = true, allowCancel = true, allowFinish = true;

        internal WizardControl Wizard => Parent as WizardControl;

        public bool AllowNext { get { return allowNext; } set { allowNext = value; Wizard?.UpdateButtons(); } }
        public bool AllowBack { get { return allowBack; } set { allowBack = value; Wizard?.UpdateButtons(); } }
        public bool AllowCancel { get { return allowCancel; } set { allowCancel = value; Wizard?.UpdateButtons(); } }
        public bool AllowFinish { get { return allowFinish; } set { allowFinish = value; Wizard?.UpdateButtons(); } }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Wizard?.UpdateHeader(); }
        }
    }

    public class WizardPage : BaseWizardPage
    {
        string descriptionText = string.Empty;

        public string DescriptionText
        {
            get { return descriptionText; }
            set { descriptionText = value ?? string.Empty; Wizard?.UpdateHeader(); }
        }
    }

    public class WelcomeWizardPage : BaseWizardPage
    {
    }

    /// <summary>The last page; its Finish button closes the wizard's form.</summary>
    public class CompletionWizardPage : BaseWizardPage
    {
        string finishText = string.Empty;

        public string ProceedText { get; set; } = string.Empty;

        public string FinishText
        {
            get { return finishText; }
            set { finishText = value ?? string.Empty; Wizard?.UpdateHeader(); }
        }
    }
}

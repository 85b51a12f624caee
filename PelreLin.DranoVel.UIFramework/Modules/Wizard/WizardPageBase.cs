using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework.Modules.Wizard
{
    /// <summary>
    /// View model of one wizard page. The page says which of the wizard's buttons it shows and
    /// which it allows; the wizard calls OnNext, OnBack, OnFinish and OnCancel when such a button
    /// is pressed, and a page that sets Cancel keeps the wizard where it is.
    /// </summary>
    public abstract class WizardPageBase : ViewModelBase
    {
        public abstract string StepName { get; }

        public bool ShowBackToTop { get { return GetProperty(() => ShowBackToTop); } set { SetProperty(() => ShowBackToTop, value); } }
        public bool ShowBack { get { return GetProperty(() => ShowBack); } set { SetProperty(() => ShowBack, value); } }
        public bool ShowNext { get { return GetProperty(() => ShowNext); } set { SetProperty(() => ShowNext, value); } }
        public bool ShowFinish { get { return GetProperty(() => ShowFinish); } set { SetProperty(() => ShowFinish, value); } }
        public bool ShowCancel { get { return GetProperty(() => ShowCancel); } set { SetProperty(() => ShowCancel, value); } }
        public bool CanBack { get { return GetProperty(() => CanBack); } set { SetProperty(() => CanBack, value); } }
        public bool CanNext { get { return GetProperty(() => CanNext); } set { SetProperty(() => CanNext, value); } }
        public bool CanFinish { get { return GetProperty(() => CanFinish); } set { SetProperty(() => CanFinish, value); } }
        public bool CanCancel { get { return GetProperty(() => CanCancel); } set { SetProperty(() => CanCancel, value); } }

        /// <summary>The icon shown beside the page's step (an image URI).</summary>
        public object ItemGlyph { get { return GetProperty(() => ItemGlyph); } set { SetProperty(() => ItemGlyph, value); } }

        /// <summary>The page that Next goes to instead of the following one, when set.</summary>
        public WizardPageBase GoToPage { get { return GetProperty(() => GoToPage); } set { SetProperty(() => GoToPage, value); } }

        public void SetShowBackToTopStatus(bool show)
        {
            ShowBackToTop = show;
        }

        protected internal virtual void OnNext(CancelEventArgs e)
        {
        }

        protected internal virtual void OnBack(CancelEventArgs e)
        {
        }

        protected internal virtual void OnFinish(CancelEventArgs e)
        {
        }

        protected internal virtual void OnCancel(CancelEventArgs e)
        {
        }
    }
}

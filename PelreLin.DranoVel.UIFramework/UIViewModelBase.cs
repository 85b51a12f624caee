using System;
using System.Windows.Media;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>
    /// Base of the view models of the UI modules. A model with a language Key shows the text of
    /// that key in the current language (followed by CustomDefine), read again whenever the
    /// language changes; a model without a Key shows the DisplayName it was given.
    /// </summary>
    public abstract class UIViewModelBase : ViewModelBase, IDisplayModel, IKeyword, IDisposable
    {
        private string displayName;
        private ImageSource glyph;
        private string key;
        private string customDefine;
        private EventHandler languageChangedHandler;

        protected UIViewModelBase()
        {
            ILanguageManager languageManager = UIFrameworkManager.LanguageManager;
            if (languageManager != null)
            {
                // Held weakly, so the shared language manager does not keep every view model alive.
                languageChangedHandler = new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler;
                languageManager.LanguageChanged += languageChangedHandler;
            }
        }

        public virtual string DisplayName
        {
            get { return displayName; }
            set { Set(ref displayName, value); }
        }

        public ImageSource Glyph
        {
            get { return glyph; }
            set { Set(ref glyph, value); }
        }

        public virtual string Key
        {
            get { return key; }
            set
            {
                if (Set(ref key, value))
                {
                    ReloadDisplayName();
                }
            }
        }

        public string CustomDefine
        {
            get { return customDefine; }
            set
            {
                if (Set(ref customDefine, value))
                {
                    ReloadDisplayName();
                }
            }
        }

        /// <summary>The BaseName of the language resource that holds Key; empty searches all resources.</summary>
        public string ResourceName { get; set; }

        public void Dispose()
        {
            if (languageChangedHandler != null)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged -= languageChangedHandler;
                languageChangedHandler = null;
            }
            OnDispose();
        }

        protected virtual void OnDispose()
        {
        }

        protected virtual void ReloadDisplayName()
        {
            ILanguageManager languageManager = UIFrameworkManager.LanguageManager;
            if (string.IsNullOrEmpty(Key) || languageManager == null)
            {
                return;
            }
            string text = string.IsNullOrEmpty(ResourceName) ? languageManager.GetString(Key) : languageManager.GetString(Key, ResourceName);
            DisplayName = text + CustomDefine;
        }

        protected virtual void OnLanguageChanged()
        {
            ReloadDisplayName();
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            OnLanguageChanged();
        }
    }
}

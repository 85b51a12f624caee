/*
 * A XAML markup extension that returns a one-way binding to its own Value property, so the target
 * re-reads the text whenever PropertyChanged is raised for Value. Value is not stored: each read
 * looks up Key, in ResourceName when one is given, through the language manager and appends
 * CustomDefine. The constructor subscribes to the manager's LanguageChanged event. That event and
 * Handle(LanguageChangedMessage) both raise PropertyChanged, so bound text refreshes after a
 * language switch.
 */
namespace PelreLin.DranoVel.UIFramework.Globalization
{
    using PelreLin.DranoVel.Handler;

    using System;
    using System.ComponentModel;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class LanguageExtension : MarkupExtension, INotifyPropertyChanged, IKeyword
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Key { get; set; }

        public string ResourceName { get; set; }

        public string CustomDefine { get; set; } = string.Empty;

        /// <summary>
        /// Gets the value that is used for binding.
        /// </summary>
        public string Value
        {
            get
            {
                return GetString();
            }
        }

        public LanguageExtension() : base()
        {
            // UIFrameworkManager.LanguageManager is dereferenced here, so it must exist before
            // XAML creates any instance.
            UIFrameworkManager.LanguageManager.LanguageChanged +=
                new EventHandler(new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler);
        }

        ~LanguageExtension()
        {
        }

        public void PropertyChanted()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.Value)));
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            serviceProvider.GetService(typeof(System.Windows.Markup.IProvideValueTarget));
            var binding = new Binding(nameof(this.Value))
            {
                Source = this,
                Mode = BindingMode.OneWay
            };

            // When Binding.ProvideValue does not yield a BindingExpression, for example when no
            // dependency-property target is available yet, the extension returns itself instead.
            var result = binding.ProvideValue(serviceProvider) as BindingExpression;

            if (result != null)
            {
                // Pushes the current Value to the target at once rather than waiting for a change
                // notification.
                result.UpdateTarget();
                return result;
            }

            return this;
        }

        public void Handle(LanguageChangedMessage message)
        {
            PropertyChanted();
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            PropertyChanted();
        }

        private string GetString()
        {
            // A missing Key makes Value null.
            if (this.Key == null)
            {
                return null;
            }

            ILanguageManager lm = UIFrameworkManager.LanguageManager;
            string result = null;

            if (string.IsNullOrEmpty(this.ResourceName))
            {
                result = lm.GetString(this.Key);
            }
            else
            {
                result = lm.GetString(this.Key, this.ResourceName);
            }

            if (!string.IsNullOrEmpty(this.CustomDefine))
            {
                // A null lookup result plus a suffix yields just the suffix, because concatenating
                // with null treats it as empty.
                result += this.CustomDefine;
            }

            return result;
        }
    }
}

// Stand-in for Infralution.Localization (WinForms localization component, not served): the culture
// manager that the programs' forms hold and whose application-wide UI culture they set at start.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace Infralution.Localization
{
    public class CultureManager : Component
    {
        public delegate void CultureChangedHandler(CultureInfo newCulture);

        private static readonly List<CultureManager> managers = new List<CultureManager>();
        private static CultureInfo applicationUICulture;
        private Control managedControl;

        public CultureManager()
        {
        }

        public CultureManager(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// The UI culture of the application: setting it makes it the UI culture of the current
        /// thread and of new threads, and tells every manager of a live control.
        /// </summary>
        public static CultureInfo ApplicationUICulture
        {
            get { return applicationUICulture ?? Thread.CurrentThread.CurrentUICulture; }
            set
            {
                applicationUICulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                foreach (CultureManager manager in managers.ToArray())
                    manager.UICultureChanged?.Invoke(value);
            }
        }

        /// <summary>The control (normally the form) whose culture this manager follows.</summary>
        public Control ManagedControl
        {
            get { return managedControl; }
            set
            {
                managedControl = value;
                if (!managers.Contains(this))
                    managers.Add(this);
            }
        }

        public event CultureChangedHandler UICultureChanged;

        protected override void Dispose(bool disposing)
        {
            managers.Remove(this);
            base.Dispose(disposing);
        }
    }
}

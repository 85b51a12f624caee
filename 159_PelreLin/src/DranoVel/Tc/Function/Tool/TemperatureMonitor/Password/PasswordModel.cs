using PelreLin.DranoVel.Tc.Function.Communication;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor.Password
{
    /// <summary>
    /// Defines the <see cref="PasswordModel" />.
    /// </summary>
    public class PasswordModel : NotifyPropertyChangedModel
    {
        /// <summary>
        /// 有無密碼保護.
        /// </summary>
        private bool isEnableAnyPassword;

        /// <summary>
        /// Defines the ADDRESS_FIRSTPASSWORD.
        /// </summary>
        private const int ADDRESS_FIRSTPASSWORD = 4206;

        /// <summary>
        /// Defines the ADDRESS_FIRSTLOCK.
        /// </summary>
        private const int ADDRESS_FIRSTLOCK = 4203;

        /// <summary>
        /// Defines the ADDRESS_SECONDPASSWORD.
        /// </summary>
        private const int ADDRESS_SECONDPASSWORD = 4207;

        /// <summary>
        /// Defines the ADDRESS_SECONDLOCK.
        /// </summary>
        private const int ADDRESS_SECONDLOCK = 4204;

        /// <summary>
        /// Defines the ADDRESS_THIRDPASSWORD.
        /// </summary>
        private const int ADDRESS_THIRDPASSWORD = 4208;

        /// <summary>
        /// Defines the ADDRESS_THIRDLOCK.
        /// </summary>
        private const int ADDRESS_THIRDLOCK = 4205;

        /// <summary>
        /// Defines the communication.
        /// </summary>
        private ITcCommunication communication;

        /// <summary>
        /// Gets the Communication.
        /// </summary>
        public ITcCommunication Communication
        {
            get
            {
                return this.communication;
            }
        }

        /// <summary>
        /// Gets or sets 一級密碼信息.
        /// </summary>
        public PasswordItem FirstPasswordItem
        {
            get
            {
                return this.GetProperty(() => this.FirstPasswordItem);
            }

            // Only the constructor assigns the three items, so bindings to them stay valid for the
            // model's lifetime.
            private set
            {
                this.SetProperty(() => this.FirstPasswordItem, value);
            }
        }

        /// <summary>
        /// Gets or sets 二級密碼信息.
        /// </summary>
        public PasswordItem SecondPasswordItem
        {
            get
            {
                return this.GetProperty(() => this.SecondPasswordItem);
            }

            private set
            {
                this.SetProperty(() => this.SecondPasswordItem, value);
            }
        }

        /// <summary>
        /// Gets or sets 三級密碼信息.
        /// </summary>
        public PasswordItem ThirdPasswordItem
        {
            get
            {
                return this.GetProperty(() => this.ThirdPasswordItem);
            }

            private set
            {
                this.SetProperty(() => this.ThirdPasswordItem, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordModel"/> class.
        /// </summary>
        /// <param name="communication">The communication<see cref="ITcCommunication"/>.</param>
        public PasswordModel(ITcCommunication communication)
        {
            // All three levels share this one communication instance for their register reads and
            // writes.
            this.communication = communication;
            // Each level pairs a password register with a lock register: level 1 uses 4206/4203,
            // level 2 uses 4207/4204 and level 3 uses 4208/4205. Lock register 4203 is also the
            // register PasswordItem uses as its default lock, so level one's lock writes and
            // default-lock writes reach the same register.
            this.FirstPasswordItem = new PasswordItem(1, ADDRESS_FIRSTPASSWORD, ADDRESS_FIRSTLOCK,communication);
            this.SecondPasswordItem = new PasswordItem(2, ADDRESS_SECONDPASSWORD, ADDRESS_SECONDLOCK, communication);
            this.ThirdPasswordItem = new PasswordItem(3, ADDRESS_THIRDPASSWORD, ADDRESS_THIRDLOCK, communication);
        }
    }
}

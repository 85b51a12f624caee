/*
 * Pairs a CurveType with a factory that builds an ICurve from an int, and with a display
 * description looked up in the language manager by the type's name. The description is set at
 * construction and refreshed each time the language manager raises LanguageChanged.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Motion.Kinematics.Curve
{
    public class CurveData : NotifyPropertyChangedModel
    {
        #region Field

        private string description;

        private CurveType type;

        #endregion

        #region property

        public string Description
        {
            get { return description; }
            set
            {
                SetProperty(ref description, value, () => Description);
            }
        }

        public CurveType CurveType
        {
            get { return type; }
            // The setter is private and only the constructor calls it, so an instance's type, and
            // with it the result of Equals, stays fixed.
            private set
            {
                SetProperty(ref type, value, () => CurveType);
            }
        }

        /// <summary>
        /// The constructor supplies this factory; callers invoke it with an int to get an ICurve.
        /// </summary>
        public System.Func<int, ICurve> CreateCurve { get; private set; }

        #endregion

        #region Construct function

        public CurveData(CurveType type, System.Func<int, ICurve> func)
        {
            this.CurveType = type;
            this.CreateCurve = func;
            this.Description = UIFrameworkManager.LanguageManager.GetString(this.CurveType.ToString());
            // The subscription goes through a WeakEventHandler wrapper instead of binding
            // ChangeDescription directly.
            UIFrameworkManager.LanguageManager.LanguageChanged += new System.EventHandler(
                new PelreLin.DranoVel.Handler.WeakEventHandler<System.EventArgs>(
                new System.EventHandler<System.EventArgs>(this.ChangeDescription)).Handler);
        }

        #endregion

        private void ChangeDescription(object sender, System.EventArgs e)
        {
            this.Description = UIFrameworkManager.LanguageManager.GetString(this.CurveType.ToString());
        }

        /// <summary>
        /// Equality depends only on CurveType, so two instances with different factories or
        /// descriptions compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || (obj is CurveData) == false)
            {
                return false;
            }
            return ((CurveData)obj).CurveType == this.CurveType;
        }
    }
}

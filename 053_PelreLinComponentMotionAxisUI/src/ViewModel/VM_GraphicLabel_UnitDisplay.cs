/*
 * Base for labels that show a unit together with its velocity and acceleration forms, all derived
 * from EditValue. Subclasses hook Unit_PropertyChanged to their source so that the three
 * properties refresh together.
 */
using PelreLin.Component.Common.UI.ViewModel;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// 顯示物件外圍的單位物件
    /// </summary>
    public abstract class VM_GraphicLabel_UnitDisplay : VM_GraphicLabel
    {
        /// <summary>
        /// 顯示Unit。e.g.「pulse」
        /// </summary>
        public virtual object Unit
        {
            get
            {
                return this.EditValue;
            }
        }

        /// <summary>
        /// 顯示VelocityUnit。e.g.「pulse/s」
        /// </summary>
        public virtual object VelocityUnit
        {
            get
            {
                // A null EditValue gives "/s" here while Unit stays null; "mm" gives "mm/s".
                return this.EditValue?.ToString() + "/s";
            }
        }

        /// <summary>
        /// 顯示AcceleraionUnit。e.g.「pulse/s²」
        /// </summary>
        public virtual object AcceUnit
        {
            get
            {
                return this.EditValue?.ToString() + "/s\x00B2";
            }
        }

        /// <summary>
        /// Raises all three unit notifications; the handler ignores its arguments, so nulls are
        /// passed.
        /// </summary>
        protected override void MultiLanguageImplement()
        {
            this.Unit_PropertyChanged(null, null);
        }


        protected void Unit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(this.Unit));
            this.OnPropertyChanged(nameof(this.VelocityUnit));
            this.OnPropertyChanged(nameof(this.AcceUnit));
        }
    }
}

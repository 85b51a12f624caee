/*
 * A hidden value-entry editor that, on Return, passes its current EditValue as a string to every
 * handler on OnValueChangedEvent and marks the key handled. All other keys go to the base class.
 * Its object type starts as FP_VALUE_BASE and can be reassigned.
 */
namespace PelreLin.DranoVel.Programming.Model
{
    using PelreLin.DranoVel.Programming.UI.Utility.Module;
    using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

    /// <summary>
    /// The OBJECT_VALUE class.
    /// </summary>
    public class ObjValueEditor : ObjEditorBase
    {
        protected OBJECT_TYPE objType = OBJECT_TYPE.FP_VALUE_BASE;

        public string ReferenceName = string.Empty;

        /// <summary>
        /// Passes the id with zero for every other base argument, and the editor starts with
        /// Visibility set to Hidden.
        /// </summary>
        public ObjValueEditor(long id)
            : base(id, 000, 0, 0, 0)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        public override OBJECT_TYPE ObjectType
        {
            get
            {
                return this.objType;
            }

            set
            {
                if (this.objType != value)
                {
                    this.objType = value;
                }
            }
        }

        public event ValueChangedHandler OnValueChangedEvent;

        /// <summary>
        /// Counts handlers through the delegate's invocation list, and gives 0 when nothing is
        /// subscribed.
        /// </summary>
        public int ValueChangedEventCount
        {
            get
            {
                if (this.OnValueChangedEvent == null)
                {
                    return 0;
                }
                else
                {
                    return this.OnValueChangedEvent.GetInvocationList().Length;
                }
            }
        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // A null EditValue becomes an empty string, so handlers never receive null.
                string strEntryContent = this.EditValue == null ? string.Empty : this.EditValue.ToString();

                if (this.OnValueChangedEvent != null)
                {
                    this.OnValueChangedEvent(this, strEntryContent); // 除 return 之外的唯一對外行為
                }

                // Return is marked handled even when there are no subscribers.
                e.Handled = true;
            }
            else
            {
                // Every key other than Return keeps the base preview handling.
                base.OnPreviewKeyDown(e);
            }
        }
    }
}

/*
 * Provides a value editor that stays hidden until something shows it, and reports its entered
 * value when Enter is pressed. Subscribers to OnValueChangedEvent receive the editor and its
 * EditValue as a string. Every other key is left to the base editor's preview handling.
 */
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using System.Windows;
using System;
using PelreLin.DranoVel.Programming.Model;
namespace PelreLin.DranoVel.Programming.Model
{
    public class ObjValueEditor : ObjEditorBase
    {
        public event ValueChangedHandler OnValueChangedEvent;
        protected OBJECT_TYPE objType = OBJECT_TYPE.NONE;
        public string ReferenceName = string.Empty;

        public override OBJECT_TYPE ObjectType
        {
            get
            {
                return objType;
            }
            set
            {
                // Assigns only on a real change, so setting the same type again does nothing.
                if (objType != value)
                {
                    objType = value;
                }
            }
        }

        public int ValueChangedEventCount
        {
            get
            {
                // Counts attached handlers and gives zero when there are none. Subscribing the
                // same method twice counts as two.
                return OnValueChangedEvent == null ? 0 : OnValueChangedEvent.GetInvocationList().Length;
            }
        }
        
        public ObjValueEditor(Int64 id)
            : base(id, 0, 0, 0, 0)
        {
            Visibility = Visibility.Hidden;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                default:
                    base.OnPreviewKeyDown(e);
                    break;
                // Enter raises OnValueChangedEvent when a handler is attached. The key is marked
                // handled so the base editor does not also act on it.
                case Key.Return:
                    // Copying the delegate first means the null check and the call use the same
                    // handler list.
                    ValueChangedHandler handler = OnValueChangedEvent;
                    if (handler != null)
                        handler(this, this.EditValue.ToString());

                    e.Handled = true;
                    break;
            }
        }
    }
}

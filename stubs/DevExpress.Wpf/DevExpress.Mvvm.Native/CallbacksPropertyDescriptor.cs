// Stand-in for DevExpress Mvvm.Native: a property descriptor whose value is read and written by given delegates.
using System;
using System.ComponentModel;

namespace DevExpress.Mvvm.Native
{
    public class CallbacksPropertyDescriptor<TComponent, TProperty> : PropertyDescriptor
    {
        readonly Type propertyType;
        readonly Func<TComponent, TProperty> getValue;
        readonly Action<TComponent, TProperty> setValue;
        readonly Func<TComponent, bool> canResetValue;
        readonly Action<TComponent> resetValue;
        readonly Func<TComponent, bool> shouldSerializeValue;

        public CallbacksPropertyDescriptor(string name, Type propertyType, Func<TComponent, TProperty> getValue, Action<TComponent, TProperty> setValue,
            Func<TComponent, bool> canResetValue, Action<TComponent> resetValue, Func<TComponent, bool> shouldSerializeValue)
            : base(name, null)
        {
            this.propertyType = propertyType ?? typeof(TProperty);
            this.getValue = getValue;
            this.setValue = setValue;
            this.canResetValue = canResetValue;
            this.resetValue = resetValue;
            this.shouldSerializeValue = shouldSerializeValue;
        }

        public override Type ComponentType => typeof(TComponent);
        public override Type PropertyType => propertyType;
        public override bool IsReadOnly => setValue == null;
        public override object GetValue(object component) => getValue((TComponent)component);
        public override void SetValue(object component, object value)
        {
            if (setValue == null) throw new NotSupportedException(Name + " is read-only");
            setValue((TComponent)component, (TProperty)value);
            OnValueChanged(component, EventArgs.Empty);
        }
        public override bool CanResetValue(object component) => canResetValue != null && canResetValue((TComponent)component);
        public override void ResetValue(object component) => resetValue?.Invoke((TComponent)component);
        public override bool ShouldSerializeValue(object component) => shouldSerializeValue != null && shouldSerializeValue((TComponent)component);
    }
}

// Stand-in for DevExpress Utils: base of the option sets; raises Changed per change, or once after a batch.
using System.ComponentModel;
using System.Reflection;

namespace DevExpress.Utils
{
    public class BaseOptions
    {
        int lockCount;
        bool changedInBatch;

        public event BaseOptionChangedEventHandler Changed;

        public void BeginUpdate()
        {
            lockCount++;
        }

        public void EndUpdate()
        {
            if (--lockCount > 0 || !changedInBatch) return;
            changedInBatch = false;
            OnChanged(new BaseOptionChangedEventArgs(string.Empty, null, null));
        }

        protected void BooleanChanged(string name, bool value)
        {
            OnChanged(new BaseOptionChangedEventArgs(name, !value, value));
        }

        protected virtual void OnChanged(BaseOptionChangedEventArgs e)
        {
            if (lockCount > 0)
            {
                changedInBatch = true;
                return;
            }
            Changed?.Invoke(this, e);
        }

        /// <summary>Copies every public read-write property of the same type.</summary>
        public virtual void Assign(BaseOptions options)
        {
            if (options == null) return;
            BeginUpdate();
            try
            {
                foreach (PropertyInfo p in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.DeclaringType.IsInstanceOfType(options))
                        p.SetValue(this, p.GetValue(options, null), null);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Sets each property that carries a DefaultValue back to it.</summary>
        public virtual void Reset()
        {
            BeginUpdate();
            try
            {
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(this))
                    if (!p.IsReadOnly && p.CanResetValue(this)) p.ResetValue(this);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>True when any property differs from its default.</summary>
        public virtual bool ShouldSerializeCore(IComponent owner)
        {
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(this))
                if (p.ShouldSerializeValue(this)) return true;
            return false;
        }
    }
}

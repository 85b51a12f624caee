using System;
using System.ComponentModel;

namespace Obledex.Diagram.Shared.Forms.CommunicationSetting
{
    /// <summary>
    /// Lets the designer open controls derived from an abstract control: it describes TAbstract
    /// as the concrete TBase, which the designer can create.
    /// </summary>
    internal sealed class AbstractControlDescriptionProvider<TAbstract, TBase> : TypeDescriptionProvider
    {
        public AbstractControlDescriptionProvider()
            : base(TypeDescriptor.GetProvider(typeof(TAbstract)))
        {
        }

        public override Type GetReflectionType(Type objectType, object instance)
        {
            return objectType == typeof(TAbstract) ? typeof(TBase) : base.GetReflectionType(objectType, instance);
        }

        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
        {
            if (objectType == typeof(TAbstract))
            {
                objectType = typeof(TBase);
            }
            return base.CreateInstance(provider, objectType, argTypes, args);
        }
    }
}

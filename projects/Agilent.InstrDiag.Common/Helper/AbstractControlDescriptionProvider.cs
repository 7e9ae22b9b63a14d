/*
 * A TypeDescriptor provider that substitutes TBase whenever reflection or instance creation asks
 * for TAbstract. A request for TAbstract therefore yields a TBase, and all other types pass
 * through unchanged.
 */
using System;
using System.ComponentModel;

namespace Agilent.InstrDiag.Common.Helper
{
    public class AbstractControlDescriptionProvider<TAbstract, TBase> : TypeDescriptionProvider
    {
        /// <summary>
        /// Wraps the provider registered for TAbstract at construction time; unmatched calls are
        /// delegated to it.
        /// </summary>
        public AbstractControlDescriptionProvider() : base(TypeDescriptor.GetProvider(typeof(TAbstract)))
        {
        }

        public override Type GetReflectionType(Type objectType, object instance)
        {
            if (objectType == typeof(TAbstract))
                return typeof(TBase);

            return base.GetReflectionType(objectType, instance);
        }

        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
        {
            if (objectType == typeof(TAbstract))
                objectType = typeof(TBase);

            return base.CreateInstance(provider, objectType, argTypes, args);
        }
    }
}

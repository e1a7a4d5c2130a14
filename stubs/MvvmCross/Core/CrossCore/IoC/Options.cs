// Replacement for MvvmCross 3's IoC options (Cirrious.CrossCore.IoC): container and property-injection settings.
using System;

namespace Cirrious.CrossCore.IoC
{
    public interface IMvxIocOptions
    {
        IMvxPropertyInjectorOptions PropertyInjectorOptions { get; }
    }

    public class MvxIocOptions : IMvxIocOptions
    {
        public MvxIocOptions()
        {
            PropertyInjectorOptions = new MvxPropertyInjectorOptions();
        }

        public IMvxPropertyInjectorOptions PropertyInjectorOptions { get; set; }
    }

    /// <summary>Which properties the container fills after constructing an object.</summary>
    public enum MvxPropertyInjection
    {
        None,
        MvxInjectInterfaceProperties,
        AllInterfaceProperties
    }

    public interface IMvxPropertyInjectorOptions
    {
        MvxPropertyInjection InjectIntoProperties { get; }
        bool ThrowIfPropertyInjectionFails { get; }
    }

    public class MvxPropertyInjectorOptions : IMvxPropertyInjectorOptions
    {
        public MvxPropertyInjectorOptions()
        {
            InjectIntoProperties = MvxPropertyInjection.None;
            ThrowIfPropertyInjectionFails = false;
        }

        public MvxPropertyInjection InjectIntoProperties { get; set; }
        public bool ThrowIfPropertyInjectionFails { get; set; }

        /// <summary>Fill only interface-typed properties marked [MvxInject].</summary>
        public static IMvxPropertyInjectorOptions MvxInject
        {
            get { return new MvxPropertyInjectorOptions { InjectIntoProperties = MvxPropertyInjection.MvxInjectInterfaceProperties }; }
        }

        /// <summary>Fill every public writable interface-typed property the container can resolve.</summary>
        public static IMvxPropertyInjectorOptions All
        {
            get { return new MvxPropertyInjectorOptions { InjectIntoProperties = MvxPropertyInjection.AllInterfaceProperties }; }
        }
    }

    /// <summary>Marks a property the container fills when property injection is MvxInject.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MvxInjectAttribute : Attribute
    {
    }
}

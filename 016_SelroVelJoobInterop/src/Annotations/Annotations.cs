using System;

namespace SelroVel.Joob.Interop.Annotations
{
    /// <summary>
    /// Indicates that marked element could be <c>null</c> under some circumstances.
    /// </summary>
    /// <example><code>
    /// [CanBeNull] public object Test() { return null; }
    /// </code></example>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | 
        AttributeTargets.Delegate, 
        AllowMultiple = false)]
    public sealed class CanBeNullAttribute : Attribute { }

    /// <summary>
    /// Indicates that marked element could never be <c>null</c>.
    /// </summary>
    /// <example><code>
    /// [NotNull] public object Foo() {
    ///   return null; // Warning: Possible 'null' assignment
    /// }
    /// </code></example>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | 
        AttributeTargets.Delegate, 
        AllowMultiple = false)]
    public sealed class NotNullAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked method builds a string from a format pattern and arguments;
    /// <see cref="FormatParameterName"/> names the parameter that holds the pattern.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <summary>
        /// formatParameterName names the parameter that holds the format pattern.
        /// </summary>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        /// <summary>
        /// Read-only once constructed; only the constructor sets it.
        /// </summary>
        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked symbol is used implicitly 
    /// (e.g. via reflection, in external library), so this symbol
    /// will not be marked as unused (<c>as well as by other usage inspections</c>)
    /// </summary>
#if ANNOTATIONS_SHORT_COPY // UsedImplicitlyAttribute is built from its fuller copy in Joob.Interop.cs
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Method | 
        AttributeTargets.Property, 
        AllowMultiple = false)]
    public sealed class UsedImplicitlyAttribute : Attribute { }
#endif

    /// <summary>
    /// Indicates that the marked parameter receives the name of one of the invoking method's parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class InvokerParameterNameAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked method raises the <code>System.ComponentModel.INotifyPropertyChanged</code> notification.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form leaves ParameterName null.
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute() { }
        /// <summary>
        /// parameterName names the property whose change is reported.
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute(string parameterName)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }
    }

    /// <summary>
    /// Describes how the result of the marked method depends on its arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
        /// <summary>
        /// Shorthand for the two-argument form with forceFullStates false.
        /// </summary>
        public ContractAnnotationAttribute([NotNull] string contract)
         : this(contract, false)
        { }
        
        /// <summary>
        /// Contract text describes how the method's result depends on its arguments; these
        /// attributes are markers for analysis tools and do nothing at run time in this code.
        /// </summary>
        public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates)
        {
            Contract = contract;
            ForceFullStates = forceFullStates;
        }

        /// <summary>
        /// AllowMultiple is true, so one method can carry several contracts.
        /// </summary>
        public string Contract { get; private set; }

        public bool ForceFullStates { get; private set; }
    }

    /// <summary>
    /// Indicates whether the marked element requires localization.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form means localization is required.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true) { }
        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }

        public bool Required { get; private set; }
    }

    /// <summary>
    /// Indicates that values of the marked type should not be compared with the <c>==</c> operator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class CannotApplyEqualityOperatorAttribute : Attribute { }

    /// <summary>
    /// Applying the attribute to itself limits its use to classes that derive from Attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            BaseType = baseType;
        }

        /// <summary>
        /// Never null, as declared by NotNull on both the property and the constructor parameter.
        /// </summary>
        [NotNull]
        public Type BaseType { get; private set; }
    }    
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Security;

namespace SelroVel.Joob.Metadata
{
    /// <summary>
    /// Reads schema attributes through CustomAttributeData and matches them by simple class name,
    /// not type identity. An attribute with the matching name from any namespace or any loaded copy
    /// is therefore accepted.
    /// </summary>
    public static class JomlAttributeHelper
    {
        /// <summary>
        /// Determines whether the module refers to a Joob JomL assembly.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="version">The version.</param>
        /// <returns><c>true</c> if the module refers to a Joob JomL assembly; otherwise, <c>false</c>.</returns>
        public static bool IsJomlAssembly(Assembly assembly, out string schemaName, out string version)
        {
            schemaName = null;
            version = null;

            // If no assembly context, return immediately.
            if (assembly == null)
            {
                return false;
            }

            // A little time-saver
            switch (assembly.ManifestModule.Name)
            {
                // Modules with these names are reported as non-schema assemblies without their
                // attribute data being read.
                case @"mscorlib.dll":
                case @"System.dll":
                case @"System.ComponentModel.DataAnnotations.dll":
                case @"System.Runtime.Serialization.dll":
                case @"System.Core.dll":
                case @"System.Data.dll":
                case @"System.Xml.Linq.dll":
                case @"System.Data.DataSetExtensions.dll":
                case @"Microsoft.CSharp.dll":
                case @"System.Xml.dll":
                    return false;
            }
            // This runs before attribute data is read, and it also records this assembly's
            // directory for the resolve handler.
            ArmResolverIfNecessary(assembly);

            // Otherwise, iterate immediate attributes
            var customAttributes = assembly.GetCustomAttributesData();
            foreach (var customAttribute in customAttributes)
            {
                // Success if it belongs to a JomlAssemblyAttribute custom attribute.
                if (customAttribute.Constructor.DeclaringType.Name == "JomlAssemblyAttribute")
                {
                    // Once the attribute is found, schemaName is empty rather than null unless an
                    // argument supplies a value. Version stays null unless an argument supplies
                    // it.
                    schemaName = string.Empty;

                    // Must be ordinal
                    if (customAttribute.ConstructorArguments.Count == 2)
                    {
                        // Argument 0 is the version and argument 1 the schema name, matching the
                        // attribute's constructor order.
                        CustomAttributeTypedArgument typedArg = customAttribute.ConstructorArguments[0];
                        version = (string)typedArg.Value;

                        typedArg = customAttribute.ConstructorArguments[1];
                        schemaName = (string)typedArg.Value;
                    }
                    else
                    {
                        // Otherwise, named arguments may be specified.
                        foreach (var namedArgument in customAttribute.NamedArguments)
                        {
                            if (namedArgument.MemberInfo.Name == "SchemaName")
                            {
                                CustomAttributeTypedArgument typedArg = namedArgument.TypedValue;
                                schemaName = (string)typedArg.Value;
                            }
                            else if (namedArgument.MemberInfo.Name == "Version")
                            {
                                CustomAttributeTypedArgument typedArg = namedArgument.TypedValue;
                                version = (string)typedArg.Value;
                            }
                        }
                    }
                    // The first matching attribute decides the result, and any later ones are not
                    // read.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified member info is a JomL type; if so, reveals the metadata specified in or implied by the attribute(s) of the type.
        /// </summary>
        /// <param name="memberInfo">The member info.</param>
        /// <param name="kind">The kind.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="superType">Type of the super.</param>
        /// <param name="membershipType">Type of the membership.</param>
        /// <param name="membershipDBType">Type of the membership DB.</param>
        /// <param name="keys">The keys.</param>
        /// <returns><c>true</c> if the type is a JomL type; otherwise, <c>false</c>.</returns>
        public static bool IsJomlType(MemberInfo memberInfo, out JomlTypeKind kind, out string typeName, out Type superType,
                                      out Type membershipType, out string membershipDBType, out string keys)
        {
            // Out values start at their not-found defaults; membershipDBType starts empty rather
            // than null.
            kind = JomlTypeKind.NonJomlType;
            typeName = null;
            superType = null;
            membershipType = null;
            membershipDBType = string.Empty;
            keys = null;

            var customAttributes = memberInfo.GetCustomAttributesData();
            foreach (var customAttribute in customAttributes)
            {
                // Success if it belongs to a JomlTypeAttribute custom attribute.
                if (customAttribute.Constructor.DeclaringType.Name == "JomlTypeAttribute")
                {
                    // Must be ordinal
                    kind = (JomlTypeKind)customAttribute.ConstructorArguments[0].Value;
                    typeName = (string)customAttribute.ConstructorArguments[1].Value;
                    superType = (Type)customAttribute.ConstructorArguments[2].Value;

                    // Optional named arguments may be specified. 
                    foreach (var namedArgument in customAttribute.NamedArguments)
                    {
                        // Named arguments are matched by property name, and unrecognised names are
                        // ignored.
                        if (namedArgument.MemberInfo.Name == "MembershipDatabaseType")
                        {
                            membershipDBType = (string)namedArgument.TypedValue.Value;
                        }
                        else if (namedArgument.MemberInfo.Name == "MembershipType")
                        {
                            membershipType = (Type)namedArgument.TypedValue.Value;
                        }
                        else if (namedArgument.MemberInfo.Name == "Keys")
                        {
                            keys = (string)namedArgument.TypedValue.Value;
                        }
                    }
                    // It IS a JomL Type, so exit loop now
                    return true;
                }
            }
            // If at this point, has not returned, it is not a JomL Type.
            return false;
        }

        /// <summary>
        /// Specified the effective JomL type name of the specified matadata element, which may be a 'neutral' .NET type.
        /// </summary>
        /// <param name="memberInfo">The member info.</param>
        /// <returns>System.String.</returns>
        public static string GetJomlTypeName(MemberInfo memberInfo)
        {
            // Check to see if the module is marked with JomlTypeAttribute, which means the
            // type name is sure to have been determined and is locatable in the 
            // first constructor argument after the kind.
            var customAttributes = memberInfo.GetCustomAttributesData();
            // Only the first matching attribute is consulted, and its stored type name is returned
            // unchanged. A null name in the attribute therefore comes back as null.
            foreach (var customAttribute in customAttributes)
            {
                // Success if it belongs to a JomlTypeAttribute custom attribute.
                if (customAttribute.Constructor.DeclaringType.Name == "JomlTypeAttribute")
                {
                    // Must be ordinal
                    var typedArg = customAttribute.ConstructorArguments[1];
                    return (string)typedArg.Value;
                }
            }
            // Not a JomLType; but is it a .NET type that has an equivalent JOM type?
            if (memberInfo.Module.Assembly == typeof(bool).Assembly)
            {
                // compare case-insensitively
                switch (memberInfo.Name.ToUpperInvariant())
                {
                    // Only members from the core library reach this mapping. For example,
                    // typeof(long) has Name "Int64" and maps to "Integer64", and byte[] arrives as
                    // "Byte[]". Names not listed, such as Int16 or Single, return null.
                    case @"BOOLEAN":
                        return "Boolean";
                    case @"BYTE[]":
                        return "Binary";
                    case @"BYTE":
                        return "Byte";
                    case @"CHAR":
                        return "Character";
                    case @"DECIMAL":
                        return "Decimal";
                    case @"DOUBLE":
                        return "Real";
                    case @"INT32":
                        return "Integer";
                    case @"INT64":
                        return "Integer64";
                    case @"OBJECT":
                        return "Any";
                    case @"DATETIME":
                        return "TimeStamp";
                    case @"DATETIMEOFFSET":
                        return "TimeStampOffset";
                    case @"TIMESPAN":
                        return "TimeStampInterval";
                    case @"STRING":
                        return "String";
                }
            }
            // Failed to resolve
            return null;
        }

        /// <summary>
        /// Determines whether the specified member info is a JomL feature; if so, reveals the metadata specified in or implied by the attribute(s) of the type.
        /// </summary>
        /// <param name="memberInfo">The member info.</param>
        /// <param name="kind">The kind.</param>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="featureType">Type of the feature.</param>
        /// <param name="featureTypeName">Name of the feature type.</param>
        /// <param name="length">The length.</param>
        /// <param name="precision">The precision.</param>
        /// <param name="scale">The scale.</param>
        /// <returns><c>true</c> if the type is a JomL feature; otherwise, <c>false</c>.</returns>
        public static bool IsJomlFeature(MemberInfo memberInfo, out JomlFeatureKind kind, out string featureName, out Type featureType,
                                         out string featureTypeName, out uint length, out ushort precision, out ushort scale)
        {
            // featureTypeName starts empty, not null; length, precision and scale stay 0 unless
            // given.
            kind = JomlFeatureKind.NonJomlFeature;
            featureName = null;
            featureType = null;
            featureTypeName = string.Empty;
            length = 0;
            precision = 0;
            scale = 0;

            var customAttributes = memberInfo.GetCustomAttributesData();
            foreach (var customAttribute in customAttributes)
            {
                // Success if it belongs to a PropertyAttribute custom attribute.
                if (customAttribute.Constructor.DeclaringType.Name == "JoobPropertyAttribute")
                {
                    // Required
                    kind = JomlFeatureKind.Property;
                    // Constructor arguments 0 and 1 are the feature name and its .NET type, and
                    // both are required.
                    featureName = (string)customAttribute.ConstructorArguments[0].Value;
                    featureType = (Type)customAttribute.ConstructorArguments[1].Value;
                    // Optional named arguments may be specified. Use them if so, otherwie fall back on defaults.
                    foreach (var namedArgument in customAttribute.NamedArguments)
                    {
                        // The casts below unbox to uint and ushort, so the attribute's Length,
                        // Precision and Scale properties must be declared with exactly those types
                        // or an InvalidCastException follows.
                        if (namedArgument.MemberInfo.Name == "DatabaseTypeName")
                        {
                            featureTypeName = (string)namedArgument.TypedValue.Value;
                        }
                        else if (namedArgument.MemberInfo.Name == "Length")
                        {
                            length = (uint)namedArgument.TypedValue.Value;
                        }
                        else if (namedArgument.MemberInfo.Name == "Precision")
                        {
                            precision = (ushort)namedArgument.TypedValue.Value;
                        }
                        else if (namedArgument.MemberInfo.Name == "Scale")
                        {
                            scale = (ushort)namedArgument.TypedValue.Value;
                        }

                    }
                    // It is a JOML Feature, so exit loop now
                    return true;
                }
            }
            // If at this point, has not returned, it is not a JOML Feature.
            return false;
        }

        #region ReflectionOnlyLoader support
        /// <summary>
        /// Subscribes the reflection-only resolve handler at most once and never removes it.
        /// </summary>
        [SecuritySafeCritical]
        private static void ArmResolverIfNecessary(Assembly assembly)
        {
            // Set before the armed check, so the handler always searches beside the most recently
            // examined assembly.
            _path = Path.GetDirectoryName(assembly.Location);
            if (ResolverArmed)
            {
                return;
            }
            ResolverArmed = true;
            var ad = AppDomain.CurrentDomain;
            ad.ReflectionOnlyAssemblyResolve += MyReflectionOnlyResolveEventHandler;
        }

        /// <summary>
        /// Looks for "&lt;simple name&gt;.dll" in that directory first, reusing an already loaded
        /// reflection-only assembly with the same full name before loading the file. Otherwise it
        /// loads by display name. Any exception becomes null, meaning the assembly was not
        /// resolved.
        /// </summary>
        private static Assembly MyReflectionOnlyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            try
            {
                var asmbName = new AssemblyName(args.Name);
                var location = _path + @"\" + asmbName.Name + ".dll";
                if (File.Exists(location))
                {
                    return TryFindAssemblyUsingName(args.Name) ?? Assembly.ReflectionOnlyLoadFrom(location);
                }
                return Assembly.ReflectionOnlyLoad(args.Name);
            }
            catch
            {
                return null;
            }
        }

        private static Assembly TryFindAssemblyUsingName(string asmbName)
        {
            // Builder and dynamic assemblies are skipped, and full names compare
            // case-insensitively.
            var asmbs = from asmb in AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies()
                        where !(asmb is AssemblyBuilder)
                              && !asmb.IsDynamic
                              && asmb.FullName.Equals(asmbName, StringComparison.OrdinalIgnoreCase)
                        select asmb;

            return asmbs.FirstOrDefault();
        }

        private static string _path;
        private static bool ResolverArmed { get; set; }
        #endregion
    }
}

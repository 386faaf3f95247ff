/*
 * Creates one instance of every concrete OpenSourceLicenseInfo subclass in the loaded assemblies,
 * so a new license needs only a subclass with a parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseUtil
    {
        public static List<OpenSourceLicenseInfo> GetOpenSourceLicenses()
        {
            var myType = typeof(OpenSourceLicenseInfo);
            IEnumerable<Type> result = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(s => s.GetTypes())
                .Where(p => myType.IsAssignableFrom(p) && p.IsClass && !p.IsAbstract && !p.IsInterface);

            // List order follows reflection order, not Name.
            return result
                .Select(type => (OpenSourceLicenseInfo) Activator.CreateInstance(type))
                .ToList();
        }
    }
}

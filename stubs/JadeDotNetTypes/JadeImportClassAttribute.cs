// Stand-in for the host application's JadeDotNetTypes assembly: only the attribute
// that marks a .NET class as one the host may import. It carries no behaviour.
using System;

namespace JadeDotNetTypes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Struct)]
    public sealed class JadeImportClassAttribute : Attribute
    {
    }
}

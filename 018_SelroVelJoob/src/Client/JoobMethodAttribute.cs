/*
 * Method-level attribute that stores a read-only method name from its constructor and a settable
 * numeric method number.
 */
using System;

namespace SelroVel.Joob.Client
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JoobMethodAttribute : Attribute
    {
        public JoobMethodAttribute(string methodName)
        {
            MethodName = methodName;
        }

        public string MethodName { get; private set; }

        public ushort MethodNumber { get; set; }
    }
}

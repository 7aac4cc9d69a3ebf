/*
 * Declares an attribute for classes, structs and interfaces that stores one member name, set by
 * its constructor.
 */
using System;

namespace FullSerializer
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface
    )]
    public sealed class fsForwardAttribute : Attribute
    {
        public string MemberName;

        public fsForwardAttribute(string memberName)
        {
            MemberName = memberName;
        }
    }
}

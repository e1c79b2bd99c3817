// Part of the ZRetEx stand-in (see CZRetExDoc.cs). The event delegate declarations of the COM
// server carry [TypeIdentifier]; inside this managed stand-in they are its own types, so the
// attribute binds to this plain attribute instead of the compiler's no-PIA marker.
using System;

namespace ZRetEx
{
    [AttributeUsage(AttributeTargets.Delegate | AttributeTargets.Interface)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}

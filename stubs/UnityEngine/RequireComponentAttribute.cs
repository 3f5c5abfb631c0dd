// Stand-in for UnityEngine.RequireComponent (Unity engine): names a component type that must sit beside this one.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponentAttribute : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponentAttribute(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

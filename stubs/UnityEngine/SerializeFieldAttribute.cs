// Stand-in for UnityEngine.SerializeField (Unity engine): marks a non-public field as saved with the object.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeFieldAttribute : Attribute
    {
    }
}

// Stand-in for UnityEngine.ExecuteInEditMode (Unity engine): an editor hint; no effect at run time.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditModeAttribute : Attribute
    {
    }
}

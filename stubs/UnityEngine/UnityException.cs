// Stand-in for UnityEngine.UnityException (Unity engine): the error the engine throws for misuse (e.g. a child index out of bounds).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}

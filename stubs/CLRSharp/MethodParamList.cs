// Stand-in for CLRSharp.MethodParamList (L# IL interpreter): the parameter types that pick a method overload.
using System.Collections.Generic;

namespace CLRSharp
{
    public class MethodParamList
    {
        readonly List<ICLRType> types = new List<ICLRType>();

        MethodParamList(ICLRType[] types)
        {
            this.types.AddRange(types);
        }

        public static MethodParamList constEmpty()
        {
            return new MethodParamList(new ICLRType[0]);
        }

        public static MethodParamList Make(params ICLRType[] types)
        {
            return new MethodParamList(types);
        }

        public int Count { get { return types.Count; } }

        public ICLRType this[int index] { get { return types[index]; } }
    }
}

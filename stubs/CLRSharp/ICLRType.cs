// Stand-in for CLRSharp.ICLRType (L# IL interpreter): a type known to the environment, whose methods are found by name and parameter types.
namespace CLRSharp
{
    public interface ICLRType
    {
        string Name { get; }
        string FullName { get; }
        IMethod GetMethod(string funcname, MethodParamList types);
    }
}

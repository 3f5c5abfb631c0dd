// Stand-in for CLRSharp.IMethod (L# IL interpreter): a method that can be run on an object (a constructor returns the new object).
namespace CLRSharp
{
    public interface IMethod
    {
        object Invoke(ThreadContext context, object _this, object[] _params);
    }
}

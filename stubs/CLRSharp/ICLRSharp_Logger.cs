// Stand-in for CLRSharp.ICLRSharp_Logger (L# IL interpreter): where the environment writes its messages.
namespace CLRSharp
{
    public interface ICLRSharp_Logger
    {
        void Log(string str);
        void Log_Warning(string str);
        void Log_Error(string str);
    }
}

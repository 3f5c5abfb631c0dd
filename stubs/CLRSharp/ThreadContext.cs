// Stand-in for CLRSharp.ThreadContext (L# IL interpreter): the context methods run in, bound to an environment.
namespace CLRSharp
{
    public class ThreadContext
    {
        readonly CLRSharp_Environment environment;

        public ThreadContext(CLRSharp_Environment environment)
        {
            this.environment = environment;
        }
    }
}

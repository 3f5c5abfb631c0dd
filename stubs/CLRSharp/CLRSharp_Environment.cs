// Stand-in for CLRSharp.CLRSharp_Environment (L# IL interpreter): loads a patch assembly and gives its types; their methods run through .NET reflection instead of being interpreted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CLRSharp
{
    public class CLRSharp_Environment
    {
        readonly ICLRSharp_Logger logger;
        readonly List<Assembly> modules = new List<Assembly>();

        public CLRSharp_Environment(ICLRSharp_Logger logger)
        {
            this.logger = logger;
        }

        // Loads the assembly in dllStream; the symbols are not used.
        public void LoadModule(Stream dllStream, Stream pdbStream, object symbolReader)
        {
            MemoryStream bytes = new MemoryStream();
            dllStream.CopyTo(bytes);
            Assembly assembly = Assembly.Load(bytes.ToArray());
            modules.Add(assembly);
            if (logger != null) logger.Log("CLRSharp: loaded " + assembly.GetName().Name);
        }

        // A type of a loaded module by full name, or null.
        public ICLRType GetType(string fullname)
        {
            foreach (Assembly a in modules)
            {
                Type t = a.GetType(fullname);
                if (t != null) return new SystemType(t);
            }
            if (logger != null) logger.Log_Warning("CLRSharp: type not found: " + fullname);
            return null;
        }

        public ICLRType GetType(Type type)
        {
            return type == null ? null : new SystemType(type);
        }

        // A .NET type seen as an ICLRType.
        class SystemType : ICLRType
        {
            readonly Type type;

            internal SystemType(Type type)
            {
                this.type = type;
            }

            public string Name { get { return type.Name; } }
            public string FullName { get { return type.FullName; } }

            public IMethod GetMethod(string funcname, MethodParamList types)
            {
                const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
                int count = types == null ? 0 : types.Count;
                IEnumerable<MethodBase> candidates = funcname == ".ctor"
                    ? (IEnumerable<MethodBase>)type.GetConstructors(flags)
                    : type.GetMethods(flags);
                foreach (MethodBase m in candidates)
                {
                    if (m.Name != funcname && funcname != ".ctor") continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != count) continue;
                    bool match = true;
                    for (int i = 0; i < count && match; i++)
                    {
                        match = ps[i].ParameterType.FullName == types[i].FullName;
                    }
                    if (match) return new SystemMethod(m);
                }
                return null;
            }
        }

        // A .NET method or constructor run by reflection.
        class SystemMethod : IMethod
        {
            readonly MethodBase method;

            internal SystemMethod(MethodBase method)
            {
                this.method = method;
            }

            /// <summary>
            /// The context argument is ignored here, unlike the interpreter, which runs the
            /// method's code in that context; an exception the method throws reaches the caller
            /// unwrapped from reflection's TargetInvocationException.
            /// </summary>
            public object Invoke(ThreadContext context, object _this, object[] _params)
            {
                try
                {
                    ConstructorInfo ctor = method as ConstructorInfo;
                    if (ctor != null) return ctor.Invoke(_params);
                    return method.Invoke(method.IsStatic ? null : _this, _params);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException ?? e;
                }
            }
        }
    }
}

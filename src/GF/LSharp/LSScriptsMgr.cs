/*
 * Hosts the single interpreter environment and thread context that run patch code from a compiled
 * .NET assembly. Init creates the environment, loads the assembly bytes from game resources and
 * passes them to _InitDllModule, which loads the module and creates the ThreadContext.
 * LSUpdateRoot can instead fetch the bytes over the network and feed them to the same method. Once
 * both objects exist, work goes through GetClassType, GetMethod and Invoke, with MakeParams
 * building parameter-type lists for overload matching.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using CLRSharp;

namespace GF.LSharp {
    public class LSScriptsMgr {
        // .Net执行模块(CLRSharp_Environment)一个实例
        private CLRSharp.CLRSharp_Environment mLSEnv = null;
        // .Net中内置有用于不同线程建立的不同栈，所以运行时需要传入个线程上下文参数， 可
        // 以用void*、long、int来传递，传递进去后需要将其转化为void*， “天.Net虚拟机”建议
        // 转化成线程上下文： ThreadContext时，你才make一个
        private CLRSharp.ThreadContext mLSContext = null;

        public const string cLSPath = "DaBao/GFPatchCode/";
        public const string cLSName = "GFPatchCode";

        private const string cLSCtor = ".ctor";

        private static LSScriptsMgr _inst = null;

        private LSScriptsMgr() {
        }

        // 初始化代码模块
        public void Init() {
            // A second call returns here, so Init loads the module at most once. If the DLL asset
            // was missing, the environment still exists but the context does not, so IsInit stays
            // false and later Init calls still return here.
            if (mLSEnv != null) {
                return;
            }
            // 新建一个执行模块
            mLSEnv = new CLRSharp.CLRSharp_Environment(new LSLogger());
            // 加载DLL、PDB（如果有的话）到.Net执行模块
            TextAsset dll = ResManager.GetObjectByPath(cLSPath + cLSName + ".dll", ".bytes", null) as TextAsset;
            TextAsset pdb = ResManager.GetObjectByPath(cLSPath + cLSName + ".pdb", ".bytes", null) as TextAsset;
            if (dll == null) {
                UnityEngine.Debug.Log("LoadModule " + cLSName + ".dll failed.");
                return;
            }
            _InitDllModule(dll.bytes, pdb != null ? pdb.bytes : null);
        }

        // 加载模块
        private void _InitDllModule(byte[] dlldata, byte[] pdbdata) {
            MemoryStream FileDll = new MemoryStream(dlldata);
            MemoryStream FilePdb = pdbdata != null ? new MemoryStream(pdbdata) : null;
            // A load failure is caught and logged. Completion is still logged and the
            // ThreadContext is still created, so IsInit can report true after a failed load.
            try
            {
                mLSEnv.LoadModule(FileDll, null, null);
            }
            catch (Exception err)
            {
                UnityEngine.Debug.LogError("lsharp load error:" + err.Message);
            }
            UnityEngine.Debug.Log("LoadModule " + cLSName + ".dll done.");

            mLSContext = new ThreadContext(mLSEnv);

            UnityEngine.Debug.Log("Create ThreadContext for L#.");
        }

        /// <summary>
        /// Private helper component that downloads a DLL and PDB pair and loads them into the
        /// existing environment, so Init must have created mLSEnv first. It destroys its own
        /// GameObject when the coroutine ends, whether or not the downloads succeeded.
        /// </summary>
        private class LSUpdateRoot : MonoBehaviour {
            public void UpdateDll()
            {
                StartCoroutine("DownLoadFromSvr");
            }

            IEnumerator DownLoadFromSvr() {
                // Appending the current timestamp as a query value makes each request URL
                // distinct.
                string urldll = "https://cdn-res.patchhost.example/lscodetest/" + LSScriptsMgr.cLSName + ".dll.asset?r=" + GameData.GetCurrentTimeStamp();
                string urlpdb = "https://cdn-res.patchhost.example/lscodetest/" + LSScriptsMgr.cLSName + ".pdb.asset?r=" + GameData.GetCurrentTimeStamp();

                WWW wwwdll = new WWW(urldll);
                yield return wwwdll;

                WWW wwwpdb = new WWW(urlpdb);
                yield return wwwpdb;

                // Both downloads must succeed. Each response is read as an asset bundle whose main
                // asset is a TextAsset holding the raw bytes.
                if (wwwdll.error == null && wwwpdb.error == null) {

                    LSScriptsMgr.Instance._InitDllModule((wwwdll.assetBundle.mainAsset as TextAsset).bytes,
                                                            (wwwpdb.assetBundle.mainAsset as TextAsset).bytes);
                }
                Destroy(gameObject);
            }

        }

        public static LSScriptsMgr Instance {
            get {
                if (_inst == null) {
                    _inst = new LSScriptsMgr();
                }
                return _inst;
            }
        }

        public bool IsInit() {
            return (mLSContext != null && mLSEnv != null);
        }

        /// <summary>
        /// Throws instead of returning false, so lookups fail loudly before initialization.
        /// </summary>
        private bool _CheckInit() {
            if (!IsInit()) {
                throw new Exception("Lsharp模块尚未初始化!");
            }
            return true;
        }

        public ICLRType GetClassType(string className) {
            if (!_CheckInit()) {
                return null;
            }
            return mLSEnv.GetType(className);
        }

        public IMethod GetMethod(ICLRType classType, string methodName) {
            return GetMethod(classType, methodName, null);
        }
        public IMethod GetMethod(ICLRType classType, string methodName, MethodParamList paramList) {
            if (!_CheckInit() || classType == null) {
                return null;
            }
            // A null paramList becomes an empty list, which asks for the overload that takes no
            // parameters.
            return classType.GetMethod(methodName, paramList == null ? MethodParamList.constEmpty() : paramList);
        }

        public object Invoke(IMethod method, object thisClass = null, object[] paramList = null) {
            // There is no init check here, and a null method, e.g. from a failed lookup, throws a
            // NullReferenceException. Results boxed as VBox are converted with BoxDefine; other
            // results pass through unchanged.
            object ret = method.Invoke(mLSContext, thisClass, paramList);
            return ret is VBox ? (ret as VBox).BoxDefine() : ret;
        }
        public object Invoke(ICLRType classType, string methodName, object thisClass = null, MethodParamList paramList = null, object[] paramObjs = null) {
            return Invoke(GetMethod(classType, methodName, paramList), thisClass, paramObjs);
        }

        public object InvokeCtor(ICLRType classType) {
            // Looks up the parameterless constructor and calls it without a this object; LSUIInfo
            // keeps the returned value as the instance.
            return Invoke(GetMethod(classType, cLSCtor));
        }

        public ICLRType MakeType<Type>() {
            return mLSEnv.GetType(typeof(Type));
        }
        public MethodParamList MakeParams<Type>() {
            return MethodParamList.Make(mLSEnv.GetType(typeof(Type)));
        }
        public MethodParamList MakeParams<Type1, Type2>() {
            return MethodParamList.Make(mLSEnv.GetType(typeof(Type1)), mLSEnv.GetType(typeof(Type2)));
        }
        public MethodParamList MakeParams<Type1, Type2, Type3>() {
            return MethodParamList.Make(mLSEnv.GetType(typeof(Type1)), mLSEnv.GetType(typeof(Type2)), mLSEnv.GetType(typeof(Type3)));
        }

        /// <summary>
        /// These overloads take each parameter type from the runtime value, not the declared type.
        /// MakeParams((object)5) therefore yields the int type, and a null argument throws a
        /// NullReferenceException.
        /// </summary>
        public MethodParamList MakeParams<Type>(Type real) {
            return MethodParamList.Make(mLSEnv.GetType(real.GetType()));
        }
        public MethodParamList MakeParams<Type1, Type2>(Type1 real1, Type2 real2) {
            return MethodParamList.Make(mLSEnv.GetType(real1.GetType()), mLSEnv.GetType(real2.GetType()));
        }
        public MethodParamList MakeParams<Type1, Type2, Type3>(Type1 real1, Type2 real2, Type3 real3) {
            return MethodParamList.Make(mLSEnv.GetType(real1.GetType()), mLSEnv.GetType(real2.GetType()), mLSEnv.GetType(real3.GetType()));
        }

    }
}

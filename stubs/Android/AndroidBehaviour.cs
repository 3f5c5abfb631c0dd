// Stand-in for AndroidBehaviour (Android bridge plug-in): calls static Java methods; there is no Java side, so calls do nothing and
// return the default, and a purchase is answered as unpaid (cancelled) to the receiving object, as the billing SDK would report it.
using UnityEngine;

public class AndroidBehaviour : MonoBehaviour
{
    static AndroidBehaviour current;

    // The bridge's object, made on first use and kept across scene loads.
    public static AndroidBehaviour instance
    {
        get
        {
            if (current == null)
            {
                GameObject go = new GameObject("AndroidBehaviour");
                DontDestroyOnLoad(go);
                current = go.AddComponent<AndroidBehaviour>();
            }
            return current;
        }
    }

    public void CallStatic(string className, string methodName, params object[] args)
    {
        if (methodName == "PayWithProductID") AnswerUnpaid(args);
    }

    public T CallStatic<T>(string className, string methodName, params object[] args)
    {
        return default(T);
    }

    // PayWithProductID(productId, serverId, mark, level): the SDK reports the payment cancelled, with its mark.
    static void AnswerUnpaid(object[] args)
    {
        string mark = args != null && args.Length > 2 && args[2] != null ? args[2].ToString() : string.Empty;
        GameObject receiver = GameObject.Find("MelvofenAndroidUserCenter");
        if (receiver == null) return;
        foreach (MonoBehaviour mb in receiver.GetComponents<MonoBehaviour>())
        {
            mb.SendMessageNow("OnMelvofenPayCancelled", mark);
        }
    }
}

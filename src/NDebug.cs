/*
 * Wraps Unity's Debug logging, with the static PrintLog flag switching every method on or off;
 * LogOrange colours its message with a rich-text tag.
 */
using UnityEngine;

public class NDebug
{
    public static bool PrintLog = true;
    public static void Log(object txt,string tag="")
    {
        if (PrintLog)
        {
            if (txt == null)
            {
                Debug.Log("null");
                return;
            }
            // A message of 512 characters or more is cut to its first 512 characters; a null
            // message logs the text "null".
            if (txt.ToString().Length < 512)
            {
                Debug.Log(txt);
            }
            else
            {
                Debug.Log(txt.ToString().Substring(0, 512));
            }
            
        }

    }
    public static void LogError(object txt, string tag="")
    {
        if (PrintLog)
        {
            Debug.LogError(txt);
        }
    }
    public static void LogWaring(object txt)
    {
        if (PrintLog)
        {
            Debug.LogWarning(txt);
        }
    }
    public static void LogOrange(object txt)
    {
        if (PrintLog)
        {
            Debug.Log("<color=#FF5B0F>" + txt + "</color>");
        }
    }
}

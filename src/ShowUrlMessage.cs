using UnityEngine;

/// <summary>
/// Shows a web page (notices, update log, ranking rewards, event pages) over a rectangle of the UI.
/// On Android a native web view of the SDK tools is laid over the rectangle, inset by the margins;
/// elsewhere there is no web view, so the page opens in the system browser. One page at a time.
/// </summary>
public class ShowUrlMessage
{
    private static string openedUrl;

    public static void OpenWindows(string url, RectTransform area, int left = 0, int top = 0, int right = 0, int bottom = 0)
    {
        if (openedUrl != null)
        {
            CloseWindows();
        }
        openedUrl = url;
        if (Application.platform != RuntimePlatform.Android)
        {
            Application.OpenURL(url);
            return;
        }
        // The area in screen pixels, measured from the top left as the native view expects.
        Vector3[] corners = new Vector3[4];
        area.GetLocalCorners(corners);
        Vector3 bottomLeft = area.TransformPoint(corners[0]);
        Vector3 topRight = area.TransformPoint(corners[2]);
        int x = Mathf.RoundToInt(bottomLeft.x) + left;
        int y = Screen.height - Mathf.RoundToInt(topRight.y) + top;
        int width = Mathf.RoundToInt(topRight.x - bottomLeft.x) - left - right;
        int height = Mathf.RoundToInt(topRight.y - bottomLeft.y) - top - bottom;
        TorrerioToolsAndroid.instance.mClass.CallStatic("OpenWebView", new object[] { url, x, y, width, height });
    }

    public static void CloseWindows()
    {
        if (openedUrl == null)
        {
            return;
        }
        openedUrl = null;
        if (Application.platform == RuntimePlatform.Android)
        {
            TorrerioToolsAndroid.instance.mClass.CallStatic("CloseWebView", new object[0]);
        }
    }
}

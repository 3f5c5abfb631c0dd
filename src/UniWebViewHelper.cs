/*
 * Static accessors exposing the current screen height and width in pixels.
 */
using UnityEngine;

public class UniWebViewHelper{

#region Size

    public static int screenHeight
    {
        get{ return Screen.height; }
    }

	public static int screenWidth
    {
        get { return Screen.width; }
	}
#endregion
}

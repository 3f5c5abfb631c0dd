/*
 * Opens a login-choice dialog under the scene's Canvas and passes the chosen option ("qq" or "wx")
 * to a static callback that fires once.
 */
using System;
using UnityEngine;

public class LoginTXYSelectionController : _tBaseUIInstanceDynamic<LoginTXYSelectionController>
{
    private static Action<string> selectionCallback;

    public static void Open(Action<string> callback)
    {
        Open("UGUIPrefabs/Login/TXYLoginSelection", GameObject.Find("Canvas").transform);
        // The callback is stored after the dialog opens.
        selectionCallback = callback;
    }

    ExButton btnQQ { get { return uiHolder.GetUIElement<ExButton>("QQ"); } }
    ExButton btnWX { get { return uiHolder.GetUIElement<ExButton>("WX"); } }
    ExButton btnClose { get { return uiHolder.GetUIElement<ExButton>("ButtonClose"); } }

    protected override void InitUIElements()
    {
        btnQQ.AddOnClick(OnClick, "qq", AudioUI.UI_default);
        btnWX.AddOnClick(OnClick, "wx", AudioUI.UI_default);
        // Closing passes an empty string, so the caller receives "" when the dialog is dismissed.
        btnClose.AddOnClick(OnClick, string.Empty, AudioUI.UI_default);
    }

    public void OnClick(string val)
    {
        if (selectionCallback != null)
        {
            selectionCallback(val);
            // The callback is cleared so it fires at most once per Open.
            selectionCallback = null;
        }
        Close();
    }
}

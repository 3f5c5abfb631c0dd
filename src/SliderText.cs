/*
 * A UI element with left and right buttons and a tweened row of cloth-name entries under
 * Mask/GridLayout. Button clicks are passed as a bool, true for left, to a callback set with
 * SetChangeCallBack. A click does not move the row itself; that takes a separate call to
 * MoveClothNameText together with the button setters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SliderText : _tBaseUIElement<SliderText>
{
    public GameObject go;
    private UnityEngine.Events.UnityAction<bool> action;
    /// <summary>
    /// Each access looks the button up again through uiHolder instead of storing it.
    /// </summary>
    private ExButton leftButton
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("ButtonLeft");
        }
    }
    private ExButton rightButton
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("ButtonRight");
        }
    }
    private TweenPosition tweenClothNamePosition
    {
        get
        {
            return uiHolder.GetUIElement<TweenPosition>("Mask/GridLayout");
        }
    }
    protected override void InitUIElements()
    {
        leftButton.AddOnClick(() =>
        {
            OnClickChange(true);
        }, AudioUI.UI_default);
        rightButton.AddOnClick(() =>
        {
            OnClickChange(false);
        }, AudioUI.UI_default);
    }

    public void SetTextContent(List<KeyValuePair<string,bool>> input)
    {
        for (int i = 0; i < input.Count; ++i)
        {
            InstantiateClothName(input[i].Key, input[i].Value);
        }
    }

    /// <summary>
    /// Instantiates the name prefab and sets the Text on its child at index 2. The Lock child is
    /// shown only when isLocked is false. The local go hides the public field of the same name.
    /// </summary>
    public void InstantiateClothName(string name,bool isLocked)
    {
        GameObject  go = GameObject.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Adjutant/AdjutantClothName",".prefab",null) as GameObject);
        go.transform.SetParent(tweenClothNamePosition.transform,false);
        go.transform.GetChild(2).GetComponent<Text>().text = name;
        go.transform.Find("Lock").gameObject.SetActive(!isLocked);
    }

    public void MoveClothNameText(bool isLeft)
    {
        // Only the tween's end point is set: +705 in x for left, -705 for right.
        tweenClothNamePosition.to = new Vector3(isLeft?705:-705,0,0);
        tweenClothNamePosition.Play();
    }

    public void SetLeftButtonActive(bool active)
    {
        leftButton.gameObject.SetActive(active);
    }

    public void SetRightButtonActive(bool active)
    {
        rightButton.gameObject.SetActive(active);
    }

    public void SetChangeCallBack(UnityEngine.Events.UnityAction<bool> action)
    {
        this.action = action;
    }

    public void OnClickChange(bool isLeft)
    {
        // Clicks that arrive before a callback is set are ignored.
        if (action != null)
            action(isLeft);
    }

}

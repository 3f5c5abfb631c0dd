/*
 * Toggle label for one team slot, with a locked state that blocks selection and changes its look.
 * Init sets the number text and sprite, plays a slide-in tween and finds the toggle group on the
 * parent. OnClick switches the group so that only this label is on. It requires every toggle in
 * the group to be a CommonTeamLabelController.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 埋伏界面的ToggleLabel
/// </summary>
public class CommonTeamLabelController : ExToggle
{
    public ExButton button
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>(string.Empty);
        }
    }

    private GameObject goText
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("Text");
        }
    }
    private Text txTeamId
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Text/txNum");
        }
    }
    public Sprite spriteLocked;

    public int teamId;

    public void Init(int teamId, bool isLocked)
    {
        // Must be set before UpdateInfo, which picks the sprite and text visibility from it.
        isDisable = isLocked;
        txTeamId.text = teamId.ToString();
        
        UpdateInfo();

        // From() makes the label move from local x -150 to its current position over 0.5 seconds.
        transform.DOLocalMoveX(-150, 0.5f).From().Play();


        toggleGroup = transform.parent.GetComponent<CommonToggleGroupController>();
    }

    public void OnClick()
    {
        if (isDisable)
        {
            return;
        }

        foreach (var it in toggleGroup.listToggle)
        {
            // The loop stops at the first locked toggle it meets, so toggles after a locked one in
            // the list are not switched. The cast result is dereferenced, so a toggle of any other
            // type would throw here.
            if ((it as CommonTeamLabelController).isDisable == true)
            {
                return;
            }
            it.Switch(it == this);
            if ((it as CommonTeamLabelController) == this)
            {
                continue;
            }

            // Toggles other than this one are reset to sprite 0 and resized to that sprite's
            // native size.
            it.image.sprite = it.arrSprite[0];
            it.image.SetNativeSize();
        }
    }

    public void UpdateInfo()
    {
        if (isDisable)
        {
            goText.SetActive(false);
        }
        else
        {
            goText.SetActive(true);
        }
        // Sprite 2 is used when locked and sprite 0 otherwise. arrSprite needs at least three
        // entries.
        image.sprite = arrSprite[isDisable ? 2 : 0];
    }
}

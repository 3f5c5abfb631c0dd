/*
 * Extends the UI button with a second click event for the locked state, a badge found or added on
 * demand, and helpers that wrap each added listener so a UI sound plays after it. SetLock swaps
 * the live onClick for the lock event, so listeners added through AddOnClick stop firing and only
 * AddLockOnClick listeners run. AddOnClickBack also registers the back action with UIManager when
 * one exists.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ExButton : Button
{
    /// <summary>
    /// Filled by AddLockOnClick, but its listeners are only heard once SetLock assigns it to
    /// onClick.
    /// </summary>
    private readonly Button.ButtonClickedEvent lockOnClick = new Button.ButtonClickedEvent();

    [SerializeField]
    public bool isDisable;

    public Sprite spriteLocked;

    private Badge _badge;

    private ExToggle _exToggle;

    public Badge badge
    {
        get
        {
            if (_badge == null)
            {
                _badge = GetComponent<Badge>();
            }

            if (_badge == null)
            {
                _badge = gameObject.AddComponent<Badge>();
            }

            return _badge;
        }
    }

    /// <summary>
    /// Unlike badge, no ExToggle is added when missing, so this can return null.
    /// </summary>
    public ExToggle exToggle
    {
        get
        {
            if (_exToggle == null)
            {
                _exToggle = GetComponent<ExToggle>();
            }

            return _exToggle;
        }
    }

    public void SetLock()
    {
        // Replaces the event object rather than its listeners; this class has no step that puts
        // the old event back.
        onClick = lockOnClick;
        if (exToggle != null)
        {
            exToggle.isDisable = true;
        }

        // A locked sprite leaves the colour as it is; only without one is the Image tinted grey.
        if (spriteLocked != null)
        {
            GetComponent<Image>().sprite = spriteLocked;
        }
        else
        {
            GetComponent<Image>().color = Color.gray;
        }
    }

    public void UpdateBadge()
    {
        badge.UpdateBadge();
    }

    public void SetBadge(Badge.BadgeType type, Vector2 offset)
    {
        badge.SetType(type, offset);
    }

    public void SetBadge(System.Func<bool> badgeCondition)
    {
        badge.SetType(badgeCondition, Vector2.zero);
    }

    public void SetBadge(System.Func<bool> badgeCondition, Vector2 offset)
    {
        badge.SetType(badgeCondition, offset);
    }

    public void SetBadge(Badge.BadgeType type)
    {
        badge.SetType(type, Vector2.zero);
    }

    public void AddLockOnClick<AT>(UnityAction<AT> action, AT arg, AudioUI audio = AudioUI.UI_default)
    {
        AddLockOnClick(() => action(arg), audio);
    }

    public void AddLockOnClick(UnityAction action, AudioUI audio = AudioUI.UI_default)
    {
        lockOnClick.AddListener(() => {
            action();
            CommonAudioController.PlayUI(audio);
        });
    }

    public void AddOnClick<AT>(UnityAction<AT> action, AT arg, AudioUI audio = AudioUI.UI_default)
    {
        AddOnClick(() => action(arg), audio);
    }

    public void AddOnClick(UnityAction action, AudioUI audio = AudioUI.UI_default)
    {
        onClick.AddListener(() => {
            action();
            CommonAudioController.PlayUI(audio);
        });
    }

    public void AddOnClickBack(UnityAction backAction = null, AudioUI audio = AudioUI.UI_cancel)
    {
        // With no UIManager, the default Home action is never filled in, so a null backAction
        // does nothing when clicked.
        if (UIManager.Instance != null) {
            if (backAction == null){
                backAction = new UnityAction(() => CommonController.GotoScene("Home"));
            }

            onClick.AddListener(() => {
                backAction();
                CommonAudioController.PlayUI(audio);

                UIManager.Instance.Remove(this);
            });

            // Registers the same action and sound with UIManager under this button, without the
            // Remove step the click does.
            UIManager.Instance.Push(()=> {
                backAction();
                CommonAudioController.PlayUI(audio);
            }, this);
        }
        else
        {
            onClick.AddListener(() => {
                backAction?.Invoke();
            });
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears whatever event onClick holds at that point, which is lockOnClick once SetLock has
        // run.
        onClick.RemoveAllListeners();
    }
}

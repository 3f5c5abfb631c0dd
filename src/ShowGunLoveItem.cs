/*
 * Floating UI badge that follows one dorm character. Depending on the dorm mode, it shows either a
 * clickable affection icon with an optional emoji bubble or a favor gauge. Show binds the
 * character, caches the spine bone to follow, registers itself on the character and refreshes the
 * gauge and visibility. Update repositions the badge each frame from the bone's world position
 * through the main camera. UpdateState must be called again whenever the mode or the character's
 * clickable state changes, because Update only hides objects and never shows them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine;
using Spine.Unity;

public class ShowGunLoveItem : MonoBehaviour
{
    public GameObject loveObject;
    public GameObject faverObject;
    public GameObject emojiObject;

    public ParticleSystem particleFavorUp;
    public ParticleSystem particleHeart;

    public Image faverImage;
    public Text faverText;
    public DormCharacterController character;

    int order;
    /// <summary>
    /// Name of the skeleton bone the badge tracks; Show looks it up once, so changing it later has
    /// no effect until the next Show.
    /// </summary>
    public string attachBoneNames = "root";
    public string currentBoneName;

    /// <summary>
    /// Remembers the requested emoji so a later ShowEmoji, such as the one from UpdateState, can
    /// redisplay it; empty means none.
    /// </summary>
    private string currentEmojiName = string.Empty;

    public void Show(DormCharacterController character)
    {
        this.character = character;
        hipBone = character.spine.skeleton.FindBone(attachBoneNames);
        character.loveItem = this;
        UpdateData();
        UpdateState();
    }

    public void SetInteractable(bool interactable)
    {
        var cg = GetComponent<CanvasGroup>();
        cg.interactable = interactable;
        cg.blocksRaycasts = interactable;
    }

    public void UpdateData()
    {
        // Casting to float before dividing keeps the fill fractional: 30 of 120 favor fills a
        // quarter.
        faverImage.fillAmount = (float)character.gun.uiFavor / character.gun.uiMaxFavor;
        faverText.text = character.gun.uiFavor.ToString();
    }

    public void UpdateState()
    {
        // Resets interactivity and every image's scale and color, including inactive images,
        // before choosing which parts to show.
        SetInteractable(true);
        foreach (var child in loveObject.GetComponentsInChildren<Image>(true))
        {
            child.transform.localScale = Vector3.one;
            child.color = Color.white;
        }
        if (DormController.instance.currentMode == DormMode.MoveFurniture)
        {
            faverObject.SetActive(false);
            // In furniture mode the affection icon appears only when the character can be clicked,
            // and ShowEmoji brings up the emoji only when it cannot.
            loveObject.SetActive(character.gun.CanClick);
            ShowEmoji();
        }
        else if (DormController.instance.currentMode == DormMode.Gift)
        {
            loveObject.SetActive(false);
            faverObject.SetActive(true);
            emojiObject.SetActive(false);
        }
        else if (DormController.instance.currentMode == DormMode.GiftDress)
        {
            loveObject.SetActive(false);
            // In dress-gift mode the gauge appears only for characters whose IsTwinkle returns
            // true.
            faverObject.SetActive(character.IsTwinkle());
            emojiObject.SetActive(false);
        }
        else
        {
            loveObject.SetActive(false);
            faverObject.SetActive(false);
            emojiObject.SetActive(false);
        }
    }


    public void StartEmoji(string name)
    {
        // A null or empty name just hides the bubble and keeps the stored emoji name.
        if (string.IsNullOrEmpty(name))
        {
            if (emojiObject.activeSelf)
            {
                emojiObject.SetActive(false);
            }
            return;
        }
        currentEmojiName = name;
        ShowEmoji();
    }

    public void EndEmoji()
    {
        currentEmojiName = string.Empty;
        if (emojiObject.activeSelf)
        {
            emojiObject.SetActive(false);
        }
    }
    
    public void ShowEmoji()
    {
        if (string.IsNullOrEmpty(currentEmojiName))
        {
            EndEmoji();
            return;
        }
        // The emoji is shown only in furniture mode while the character is not clickable;
        // otherwise the name stays stored for a later call.
        if (DormController.instance.currentMode != DormMode.MoveFurniture || character.gun.CanClick)
        {
            return;
        }
        // Each call creates a new sprite from the emoji texture, taking a 128 by 128 region from
        // the corner with a centred pivot.
        var sprite = Sprite.Create(ResManager.GetObjectByPath("Pics/Icons/Emoji/" + currentEmojiName, ".png") as Texture2D, new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f));
        transformEmojiImage.GetComponent<Image>().sprite = sprite;
        // Starting from zero scale, the tween grows the bubble to full size over half a second
        // with a slight overshoot.
        emojiObject.transform.localScale = Vector3.zero;
        emojiObject.SetActive(true);
        emojiObject.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack);
    }

    Transform _transformEmojiImage;
    Transform transformEmojiImage
    {
        get
        {
            if (_transformEmojiImage == null)
            {
                // The first child of the emoji object is taken as the image holder and cached
                // after the first lookup.
                _transformEmojiImage = emojiObject.transform.GetChild(0);
            }
            return _transformEmojiImage;
        }
    }

    Bone hipBone;

    float _GetDrawHeight()
    {
        // Vertical lift above the bone depends on the current animation: lying, sit and pick get
        // smaller values, and any other animation uses 380.
        switch (character.spine.AnimationName)
        {
            case "lying": return 180;
            case "sit": return 280;
            case "pick": return 160;
            default: return 380;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (character == null)
        {
            loveObject.SetActive(false);
            faverObject.SetActive(false);
            return;
        }
        if (DormController.instance.currentMode == DormMode.MoveFurniture)
        {
            Vector3 viewportPoint = Camera.main.WorldToViewportPoint(character.transform.position + new Vector3(hipBone.WorldX, hipBone.WorldY, -0.0001f));
            // Viewport coordinates are centred at zero and scaled to a 2048-wide layout; a
            // character at viewport x 0.75 lands at 512 plus the 20 offset, which is 532.
            // Furniture mode shifts the badge 20 right and 30 down compared with the gift modes.
            Vector2 screenPos = new Vector2((viewportPoint.x - 0.5f) * 2048 + 20, (viewportPoint.y - 0.5f) * MyMonoBehaviour.ScreenHeight + _GetDrawHeight() - 30);
            transform.localPosition = screenPos;
            if (emojiObject.activeSelf)
            {
                // Mirrors the emoji image when the character's skeleton is flipped, so it faces
                // the same way as the character.
                transformEmojiImage.localScale = character.spine.transform.localScale.x > 0 ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
            }
        }
        else if (DormController.instance.currentMode == DormMode.Gift || DormController.instance.currentMode == DormMode.GiftDress)
        {
            Vector2 viewportPoint = Camera.main.WorldToViewportPoint(character.transform.position + new Vector3(hipBone.WorldX, hipBone.WorldY, -0.0001f));
            Vector2 screenPos = new Vector2((viewportPoint.x - 0.5f) * 2048, (viewportPoint.y - 0.5f) * MyMonoBehaviour.ScreenHeight + _GetDrawHeight());
            transform.localPosition = screenPos;
        }
        else
        {
            loveObject.SetActive(false);
            faverObject.SetActive(false);
        }
    }

    public void OnClickReceiveFaver()
    {
        character.RequestPet();
    }

    public void OnClickGiveGift()
    {
        // Ignored outside the two gift modes.
        if (DormController.instance.currentMode != DormMode.Gift && DormController.instance.currentMode != DormMode.GiftDress)
        {
            return;
        }
        character.GiveGift(DormUIController.Instance.currentGift);
    }

    internal void PlayFavorUpAnim()
    {
        particleFavorUp.gameObject.SetActive(true);
        particleFavorUp.Play();
        particleHeart.Play();
    }
}

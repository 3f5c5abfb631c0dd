/*
 * Drives one slot's item view. Init looks up a DevelopAction matching both the slot id and the
 * type and sets up the visuals for a running build, a locked special slot or an empty slot. For a
 * running build, a repeating once-per-second Count shows the time left and sets isFinished once
 * the duration has passed. The panel controllers read isFinished to choose between quick finish
 * and collect.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevelopItemController : MonoBehaviour
{
    public DevelopAction developAction = null;

    public int slotId;
    /// <summary>
    /// Build duration in the same units as the timestamps, taken from the gun or equipment info in
    /// Init.
    /// </summary>
    private int totalDuration;

    public Image imageFakeButton;
    public Text textRestTime;
    public Text textFakeMillisecond;
    public Image imageInProgress;
    public Image imageGunDevelopLogo;

    public Sprite[] arrSpriteFinish;
    public Sprite spriteSpDevLock;

    /// <summary>
    /// Set only by Count once elapsed time exceeds totalDuration; reset to false by Init.
    /// </summary>
    public bool isFinished = false;
    /// <summary>
    /// Makes the finish handling in Count run once per build; the controllers also set it after a
    /// quick finish to skip the voice.
    /// </summary>
    public bool isLastCountFinished = false;

    public DevelopType type;
    
    public void Init(int slotId, DevelopType type, bool canSpDevUnlock = false)
    {
        this.slotId = slotId;
        // Matching on type as well keeps a gun action and an equipment action with the same slot
        // number apart.
        developAction = GameData.listDevelopAction.Find(delegate (DevelopAction da) { return da.slotId == slotId && da.type == type; });
        if (developAction != null)
        {
            imageFakeButton.gameObject.SetActive(true);
            imageInProgress.color = new Color(1, 1, 1, 1);
            textRestTime.gameObject.SetActive(true);

            this.type = type;
            switch (type)
            {
                case DevelopType.Gun:
                case DevelopType.SpecialGun:
                    GunInfo gi = GameData.listGunInfo.GetDataById(developAction.gunId);
                    totalDuration = gi.developDuration;
                    break;
                case DevelopType.Equipment:
                    EquipInfo ei = GameData.listEquipInfo.Find(delegate (EquipInfo e) { return e.id == developAction.equipInfoId; });
                    totalDuration = ei.developDuration;
                    break;
            }
            
            isFinished = false;
            isLastCountFinished = false;
            // Count runs immediately, then every second, as long as this object lives.
            InvokeRepeating("Count", 0.0f, 1.0f);

            imageGunDevelopLogo.gameObject.SetActive(false);
        }
        else
        {
            // With no build, a special slot that is not unlocked shows the lock sprite; every
            // other empty slot hides the progress image and shows the logo.
            if (type == DevelopType.SpecialGun && !canSpDevUnlock)
            {
                imageInProgress.color = new Color(1, 1, 1, 1);
                imageInProgress.sprite = spriteSpDevLock;
                imageGunDevelopLogo.gameObject.SetActive(false);
            }
            else
            {
                imageInProgress.color = new Color(1, 1, 1, 0);
                imageGunDevelopLogo.gameObject.SetActive(true);
            }
            imageFakeButton.gameObject.SetActive(false);
            textFakeMillisecond.gameObject.SetActive(false);
            textRestTime.gameObject.SetActive(false);
        }
    }

    void Count()
    {
        // Holds elapsed time, not remaining time. With startTime 1000, now 1500 and totalDuration
        // 3600, it is 500 and the label shows 3100 formatted.
        int rest = GameData.GetCurrentTimeStamp() - developAction.startTime;
        if (rest > totalDuration)
        {
            textRestTime.text = "00:00:00";
            // The finish sprite is picked by the enum value of type, so the array needs one entry
            // for each type value in use.
            imageFakeButton.sprite = arrSpriteFinish[(int)type];
            isFinished = true;

            // Gun and special builds announce the finish once through DevelopController; equipment
            // builds play nothing.
            if (!isLastCountFinished)
            {
                isLastCountFinished = true;
                switch (type)
                {
                    case DevelopType.Gun:
                    case DevelopType.SpecialGun:
                        _tBaseUIInstance<DevelopController>.Instance.PlayBuildOverVoice();
                        break;
                    case DevelopType.Equipment:
                        break;
                }
            }
        }
        else
        {
            textRestTime.text = GameData.FormatLongToTimeStr(totalDuration - rest, false);
        }
    }

    /// <summary>
    /// While a build is running, the label shows a random 0–59 padded to two digits each frame, for
    /// example 7 becomes "07"; once finished it stays at "00".
    /// </summary>
    void Update()
    {
        if (developAction != null)
        {
            string tempStr = "00";
            if (!isFinished)
            {
                tempStr = Random.Range(0, 60).ToString();
                tempStr = tempStr.Length == 1 ? "0" + tempStr : tempStr;
            }

            textFakeMillisecond.text = tempStr;
        }
    }
}

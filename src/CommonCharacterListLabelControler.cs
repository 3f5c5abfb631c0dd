/*
 * Fills one recycled character-list cell from the gun its holder supplies, and handles taps on
 * that cell. Init must run first, because UpdateInfo reads the holder, the parent list and the gun
 * that Init copies in. UpdateInfo sets either the empty layout or the full display: name, level,
 * life bar, rank colours, number badge, lock, status, team, selection frame and portrait. While it
 * runs, it also stores a message in canSelect. OnPointerClick shows that message in place of
 * selecting the gun. The lock flag lives on the holder, so a lock toggle made here survives when
 * the cell is handed to another holder.
 */
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;

public class CommonCharacterListLabelControler : CommonCharacterLabelControler
{
    public Sprite[] arrSpriteStatus;
    public Sprite[] arrSpriteTeam;
    public Sprite[] arrSpriteTeamLeader;
    public Image imageLock;
    public Image imageStatus;
    public Image imageTeam;
    public Image imageDamaged;
    public Image imageBlackMask;
    public GameObject goSelectedFrame;
    public CommonCharacterListController parentController;

    private CommonCharacterListLabelHolderController holder;
    public bool isChecked;
    string canSelect = string.Empty;
    public void Init(CommonCharacterListLabelHolderController holder)
    {
        // The gun and list come from the holder rather than being kept here, so a recycled cell
        // shows whichever gun its current holder owns; passing false to SetParent keeps the cell's
        // local layout instead of its world position.
        parentController = holder.parentController;
        gun = holder.gun;
        this.holder = holder;
        transform.SetParent(holder.transform, false);
    }
    public void UpdateInfo()
    {
        // A null gun shows only the empty layout and skips everything below, including the
        // portrait and the canSelect update.
        if (gun == null)
        {
            goNormal.SetActive(false);
            goEmpty.SetActive(true);
            return;
        }
        goNormal.SetActive(true);
        goEmpty.SetActive(false);

        textName.text = gun.info.name;
        textLevel.text = gun.level.ToString();
        // In the simulator formation screen the bar is always full; otherwise the float cast
        // avoids integer division, e.g. life 30 of maxLife 120 gives 0.25, which is above 0.2 and
        // so stays green.
        imageLIFE.fillAmount = UISimulatorFormation.isExist ? 1 : (float)gun.life / gun.maxLife;
        if (imageLIFE.fillAmount > 0.2)
            imageLIFE.color = ColorData.green;
        else
            imageLIFE.color = Color.red;
        imageDamaged.gameObject.SetActive(gun.isDamaged && !UISimulatorFormation.isExist);
        // The type value is one-based, so type 1 uses sprite 0; arrSpriteType needs an entry for
        // every type value.
        imageType.sprite = arrSpriteType[(int)gun.info.type - 1];
        // The rank strip is 27 units wide per rank, so rank 5 gives a width of 135.
        transformRank.sizeDelta = new Vector2(27 * gun.info.rank, 28f);
        // The frame is enabled first, and then ranks 2 and 3 hide it while ranks 4 to 6 pick frame
        // sprites 0 to 2; c stays the default zero colour for any other rank.
        imageHighRankFrame.gameObject.SetActive(true);
        Color c = new Color();
        switch (gun.info.rank)
        {
            case 2:
                imageHighRankFrame.gameObject.SetActive(false);
                c = Color.white;
                break;
            case 3:
                imageHighRankFrame.gameObject.SetActive(false);
                c = new Color32(111, 221, 203, 255);
                break;
            case 4:
                imageHighRankFrame.sprite = arrSpriteHighRankFrame[0];
                c = new Color32(210, 224, 92, 255);
                break;
            case 5:
                imageHighRankFrame.sprite = arrSpriteHighRankFrame[1];
                c = new Color32(255, 180, 0, 255);
                break;
            case 6:
                imageHighRankFrame.sprite = arrSpriteHighRankFrame[2];
                c = new Color32(255, 79, 0, 255);
                break;
        }
        imageType.color = c;
        imageNumber.gameObject.SetActive(true);
        // Number 1 hides the badge, and numbers 2 to 5 map to sprites 0 to 3.
        switch (gun.number)
        {
            case 1:
                imageNumber.gameObject.SetActive(false);
                break;
            case 2:
                imageNumber.sprite = arrSpriteNumber[0];
                break;
            case 3:
                imageNumber.sprite = arrSpriteNumber[1];
                break;
            case 4:
                imageNumber.sprite = arrSpriteNumber[2];
                break;
            case 5:
                imageNumber.sprite = arrSpriteNumber[3];
                break;
        }

        imageLock.gameObject.SetActive(holder.isLocked && !UISimulatorFormation.isExist);
        if (gun.status != GunStatus.normal && !UISimulatorFormation.isExist)
        {
            imageStatus.gameObject.SetActive(true);
            // The status value is used directly as the index, so arrSpriteStatus must hold a slot
            // at each status value's position.
            imageStatus.sprite = arrSpriteStatus[(int)gun.status];
        }
        else
            imageStatus.gameObject.SetActive(false);
        // Team badges are hidden on the coin battle setting screen; teamId 1 uses sprite 0, and a
        // gun at location 1 takes the leader variant.
        if (gun.teamId != 0 && !UICoinBattleSetting.isExist)
        {
            imageTeam.gameObject.SetActive(true);
            Sprite[] arrSprites = gun.location == 1 ? arrSpriteTeamLeader : arrSpriteTeam;
            imageTeam.sprite = arrSprites[gun.teamId - 1];
        }
        else
            imageTeam.gameObject.SetActive(false);

        // An empty canSelect means the gun can be picked. In the simulator the previous text is
        // kept. A gun under fix is pickable only when listType is 0.
        if (!UISimulatorFormation.isExist)
        {
            switch (gun.status)
            {
                case GunStatus.mission:
                    canSelect = Data.GetLang(100028);
                    break;
                case GunStatus.operation:
                    canSelect = Data.GetLang(100031);
                    break;
                case GunStatus.fix:
                    if (parentController.listType == 0)
                    {
                        canSelect = string.Empty;
                    }
                    else
                    {
                        canSelect = Data.GetLang(100029);
                    }
                    break;
                case GunStatus.research:
                    canSelect = Data.GetLang(100030);
                    break;
                case GunStatus.normal:
                    canSelect = string.Empty;
                    break;
            }
        }

        // When the reinforcement panel exists, its fix selection decides the check mark; otherwise
        // the parent list's checked guns do.
        if (ReinforcementController.Instance)
        {
            isChecked = ReinforcementController.Instance.listCurrentSelectFixGun.Contains(gun);
        }
        else
        {
            isChecked = parentController.listCheckedGun.Contains(gun);
        }
        goSelectedFrame.SetActive(isChecked);
       
        // The old portrait is destroyed before loading a new one because UpdateInfo runs again
        // each time the cell is reused; UpdateInfo is also handed to the loader as its callback.
        if (picController != null)
        {
            Utility.Destroy(picController.gameObject);
        }
        picController = CommonController.LoadSmallPic(gun, transformPicMask, Vector2.zero, UpdateInfo);
        if (picController == null)
            return;
       
        picController.SwitchDamaged(gun.isDamaged);
        // Both badges are hidden first so a reused cell drops stale ones; a soul bond takes
        // priority over full favor.
        if (showLove)
            showLove.gameObject.SetActive(false);
        if (showWedding)
            showWedding.gameObject.SetActive(false);

        if (gun.soulBond)
            ShowWedding(false);
        else if (gun.favor >= gun.currentMaxFavor)
            ShowLove();
    }
    public void OnPointerClick()
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        // Checks run in order: a blocking message (unless the list is in lock mode), then the feed
        // limit of 50 that applies only to adding an unchecked gun, then lock toggling, then
        // normal selection.
        if (canSelect != string.Empty && !parentController.lockingInterface)
        {
            CommonController.MessageBox(canSelect);
        }
        else if (parentController.listType == ListType.feed && !isChecked && parentController.listCheckedGun.Count >= 50)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.当前选择人形数已达强化_63) + " (50)");
        }
        else
        {
            if (parentController.lockingInterface)
            {
                if (gun != null)
                {
                    // The icon is flipped and its new state is copied to the holder, which keeps
                    // it across recycling.
                    imageLock.gameObject.SetActive(!imageLock.gameObject.activeSelf);
                    holder.isLocked = imageLock.gameObject.activeSelf;
                }
            }
            else
            {
                if (parentController.checkInterface)
                {
                    // The frame is toggled here only in check mode, but OnClickItem is called
                    // either way.
                    isChecked = !isChecked;
                    goSelectedFrame.SetActive(isChecked);
                }
                parentController.OnClickItem(gun);
                // In the store list a click also opens the gun status panel for this gun.
                if (parentController.listType == ListType.store)
                {
                    FormationCharacterStatusController.Open("GunState", null);
                    FormationCharacterStatusController.Instance.Initdata(gun, null, null);
                }
            }
        }
    }

}

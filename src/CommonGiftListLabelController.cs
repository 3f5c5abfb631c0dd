/*
 * One row of the gift list. It shows a gift's name, type caption, rank badge, count, new tag and
 * icon, opens the gift's detail view, and gives the gift to a character in the dorm through
 * DormUIController. InitData is the entry used by the generic list, and UpdateInfoCallbackHandler
 * redraws with the stored gift.
 */
using UnityEngine;
using UnityEngine.UI;
using GF;

public class CommonGiftListLabelController : CommonListLabel
{
    public Image GiftPic;

    public Text NameText;
    public Text TypeText;
    public Text NumText;
    public Image RankImage;
    public Sprite[] RanSprites;

    public GameObject newTag;

    public Gift gift;

    public int giftid;

    // Use this for initialization
    public override void InitData<T>(T data)
    {
        // A data value that is not a Gift becomes null here, and UpdateInfo then throws on
        // gift.info.
        UpdateInfo(data as Gift);
    }


    public void UpdateInfo(Gift gift)
    {
        //code,rank, num, type

        this.gift = gift;

        NameText.text = gift.info.name.ToString();
        // Types other than normal and dress leave the previous caption in TypeText.
        if (gift.info.type == GiftType.normal)
        {
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.普通礼物_197);
        }
        else if (gift.info.type == GiftType.dress)
        {
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.装扮礼物_198);
        }
        // Rank maps to a badge through rank - 2 clamped to 0..3: rank 2 uses RanSprites[0] and
        // rank 5 uses [3], while rank 1 falls to [0] and rank 7 to [3].
        RankImage.sprite = RanSprites[Mathf.Clamp(gift.info.rank - 2, 0, 3)];

        NumText.text = "x" + gift.num;

        newTag.SetActive(gift.newGet);


        //加载图片
        CommonController.LoadImageIcon(GiftPic, "Pics/Icons/Gift/" + gift.info.code, false);


    }

    public void UpdateInfoCallbackHandler()
    {
        UpdateInfo(gift);
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void ShowGift()
    {
        ShowGiftInfo.Instance.Show(gift);
    }

    public void GiveGunGift()
    {
        // Dress gifts need their target gun among the characters on the current dorm floor; if
        // several match, the last one is kept. Normal gifts skip this check and are given
        // directly.
        if (gift.info.type == GiftType.dress)
        {
            DormCharacterController giveCharacter = null;
            for (int i = 0; i < DormController.instance.listCharacterCurrentFloor.Count; i++)
            {
                if (DormController.instance.listCharacterCurrentFloor[i].gun != null &&
                    gift.info.gunid == DormController.instance.listCharacterCurrentFloor[i].gun.info.id)
                {
                    giveCharacter = DormController.instance.listCharacterCurrentFloor[i];
                }
            }

            // With no match, a missing static gun entry throws; otherwise a message names the gun
            // and the gift is not given.
            if (giveCharacter == null)
            {
                GunInfo guninfo = GameData.listGunInfo.GetDataById(gift.info.gunid);

                if(guninfo == null)
                {
                    throw new System.Exception("找不到人形的静态数据:" + gift.info.gunid);
                }
                CommonController.MessageBox(guninfo.name + Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.现在不在宿舍内指挥官新_67));
                return;
            }
            else
            {
                giveCharacter.Twinkle();
            }
        }


        _tBaseUIInstance<DormUIController>.Instance.ReturnGiveGift(gift);

		CommonAudioController.PlayUI (AudioUI.UI_DormGive);
    }
}

/*
 * Shows one fodder gun chosen on the feed screen. Init makes it the first child of the holder,
 * fills name, level, type, rank marks and a number image, and keeps the id and cancel callback
 * that FeedController uses to find and remove it. After a feed succeeds, move plays the fade,
 * position and scale tweens toward the main gun, and 0.61 seconds later disappaer scales it up.
 */
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;

public class FactorySmallGunItemController : MonoBehaviour
{
    public Text textName;
    public Text textLevel;
    public Image imageNumber;
    public Text textType;
    public Image imageType;

    public Gun gun;
    public int id;
    public RetireController retireController;

    public GameObject[] arrGoRank;
    public Sprite[] arrSpriteNumber;
    public Sprite[] arrSpriteType;

    CancelHandler Cancel;
    public delegate void CancelHandler(int id);

    public TweenFade tweenFade;
    public TweenScale tweenScale;
    public TweenPosition tweenPostion;

    public void OnClickCancel()
    {
        // Calls back with this item's id; FeedController.OnClickClear looks the item up by that
        // id.
        Cancel(id);

    }

    public void Init(int p, Gun gun, CancelHandler cancelHandler, Transform itemHolder)
    {
        transform.SetParent(itemHolder, false);
        transform.SetAsFirstSibling();
        id = p;
        this.gun = gun;
        textName.text = gun.info.name;
        textLevel.text = gun.level.ToString();
        Cancel = cancelHandler;

        Data.SetTextGunType(gun.info.type, textType);
        imageType.sprite = arrSpriteType[(int)gun.info.type - 1];

        // Rank marks are first all shown, then hidden from index 3 down to rank - 2, which leaves
        // rank - 2 marks. Rank 5 hides only index 3 and shows three; rank 6 hides none and shows
        // all four.
        for (int i = 0; i < 4; i++)
            arrGoRank[i].SetActive(true);

        for (int i = 3; i >= gun.info.rank - 2; i--)
            arrGoRank[i].SetActive(false);

        imageNumber.gameObject.SetActive(true);
        // Number 1 hides the image, and numbers 2 to 5 use sprites 0 to 3. Any other number keeps
        // the image visible with its previous sprite.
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
    }

    public void move(Vector3 Pos)
    {
        tweenFade.Play();
        tweenPostion.from = gameObject.transform.localPosition;
        Vector3 temp = new Vector3(Pos.x + UnityEngine.Random.Range(-20.0f, 20.0f), Pos.y + UnityEngine.Random.Range(-20.0f, 20.0f), 0);
        tweenPostion.to = Pos;
        tweenPostion.Play();
        tweenScale.Play();
        // The call goes by name; 0.61 s after the tweens start, disappaer sets a 1.2 scale target
        // over 0.2 s.
        Invoke("disappaer", 0.61f);
    }

    public void disappaer()
    {

        tweenScale.to = new Vector3(1.2f, 1.2f, 0);
        tweenScale.duration = 0.2f;
        tweenScale.Play(true, false);
    }
}

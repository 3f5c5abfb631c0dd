/*
 * Shows one selected equipment entry in a factory list. Init parents it under a holder and fills
 * its name, type icon, rank marks and category/type label. It also stores an id and a cancel
 * callback. move plays the item's fade, position and scale tweens toward a target point, then
 * schedules a final scale-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactorySmallEquipItemController : MonoBehaviour
{
    public Text textName;
    public Text textType;
    public Image imageType;

    public Equip equip;
    public int id;
    public FactoryEquipmentRetireController retireController;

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
        // Init must run first, because Cancel is only assigned there.
        Cancel(id);
    }

    public void Init(int p, Equip equip, CancelHandler cancelHandler, Transform itemHolder)
    {
        transform.SetParent(itemHolder, false);
        transform.SetAsFirstSibling();
        this.id = p;
        this.equip = equip;
        textName.text = equip.info.name;
        this.Cancel = cancelHandler;

        // Type values start at 1, so type 1 uses sprite index 0.
        imageType.sprite = arrSpriteType[(int)equip.info.type - 1];
        // Turns on rank marks from index 0 through rank - 1; for rank 3, marks 0, 1 and 2 are
        // active.
        for (int i = 0; i < 6; i++)
        {
            arrGoRank[i].SetActive(true);
            if (i == ((int)equip.info.rank - 1)) { break; }
        }

        // Unlike the sprite lookup, both name tables are indexed by the raw enum value.
        textType.text = string.Format("{0}/{1}", Ratio.arrEquipCategoryName[(int)equip.info.category], TextData.arrEquipTypeName[(int)equip.info.type]);
    }

    public void move(Vector3 Pos)
    {
        tweenFade.Play();
        tweenPostion.from = gameObject.transform.localPosition;
        Vector3 temp = new Vector3(Pos.x + UnityEngine.Random.Range(-20.0f, 20.0f), Pos.y + UnityEngine.Random.Range(-20.0f, 20.0f), 0);
        tweenPostion.to = Pos;
        tweenPostion.Play();
        tweenScale.Play();
        // Invoke finds the method by its name, so renaming disappaer silently stops this call.
        Invoke("disappaer", 0.61f);
    }

    public void disappaer()
    {

        tweenScale.to = new Vector3(1.2f, 1.2f, 0);
        tweenScale.duration = 0.2f;
        tweenScale.Play(true, false);
    }
}

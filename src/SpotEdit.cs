/*
 * Displays one map spot from its SpotInfo. Show picks a sprite by spot type, overrides it with the
 * random sprite when isRandom is set, and tints the image by ownership. It also names the object
 * and its Id and EnemyId child texts after the ids. Type and belong are copied into public fields.
 * Awake caches the Image before Start calls Show, so Show depends on Awake having run.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpotEdit : MonoBehaviour
{
    public Belong belong;
    public SpotType type;
    public CurveController[] routLines;

    public Sprite spriteHQ;
    public Sprite spriteDTA;
    public Sprite spriteCA;
    public Sprite spriteRandom;
    public Sprite spriteRadar;
    public Sprite spriteTimeDTA;
    public Sprite spriteOneSupply;

    public SpotInfo spotInfo;
    Image image;
    public List<SpotEdit> routMapSpots = new List<SpotEdit>();//自己的临接点
    void Awake()
    {
        image = transform.GetComponent<Image>();
    }

    void Start()
    {
        Show();
    }

    public void Show()
    {
        // A type outside these six branches leaves the current sprite unchanged.
        if (spotInfo.type == SpotType.CA)
        {
            image.sprite = spriteCA;
        }
        else if (spotInfo.type == SpotType.DTA)
        {
            image.sprite = spriteDTA;
        }
        else if(spotInfo.type == SpotType.Radar)
        {
            image.sprite = spriteRadar;
        }
        else if (spotInfo.type == SpotType.HQ)
        {
            image.sprite = spriteHQ;
        }
        else if(spotInfo.type==SpotType.TimeDTA)
        {
            image.sprite = spriteTimeDTA;
        }
        else if(spotInfo.type == SpotType.LimitedSupply)
        {
            image.sprite = spriteOneSupply;
        }
        // Checked after the type branch, so a random spot shows spriteRandom whatever its type.
        if (spotInfo.isRandom)
        {
            image.sprite = spriteRandom;
        }
        type = spotInfo.type;
        belong = spotInfo.belong;

        // A belong value other than these three leaves the color as it was.
        switch (spotInfo.belong)
        {
            case Belong.neutral:
                image.color = Color.white;
                break;
            case Belong.friendly:
                image.color = ColorData.blue;
                break;
            case Belong.enemy:
                image.color = Color.red;
                break;
        }
        gameObject.name = spotInfo.id.ToString();
        // Requires child objects named Id and EnemyId, each with a Text component.
        transform.Find("Id").GetComponent<Text>().text = spotInfo.id.ToString();
        transform.Find("EnemyId").GetComponent<Text>().text = spotInfo.enemyTeamInfoID.ToString();
    }

    void Update()
    {
    }
}

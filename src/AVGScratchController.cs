/*
 * Animates a flickering overlay: Init runs ChangeSprite every 0.04 s after the given delay and
 * schedules SetOrder. Each tick shows a random, randomly flipped sprite until
 * CancelAllInvokeRepeating stops the calls and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class AVGScratchController : MonoBehaviour
{
    public UnityEngine.UI.Image imageSelf;

    public RectTransform rectTransformSelf;

    public Sprite[] arrSprite;

    private int i;

    public void Init(float delay)
    {
        CommonController.InvokeRepeating(ChangeSprite, delay, 0.04f, this);
        CommonController.Invoke(SetOrder, 0f, this, false);
    }

    private void SetOrder()
    {
        //确定层级关系，制造裂纹最下
        transform.SetAsLastSibling();
    }

    private void ChangeSprite()
    {
        // Integer Random.Range excludes the max, so arrSprite needs five sprites. The loop rerolls
        // until the index differs from the last one; i starts at 0, so the first pick is never 0.
        int randomPic = Random.Range(0, 5);

        while (randomPic == i)
        {
            randomPic = Random.Range(0, 5);
        }

        i = randomPic;

        imageSelf.sprite = arrSprite[i];

        // A scale of -1 mirrors that axis, giving four flip variants.
        switch (Random.Range(0, 4))
        {
            case 0:
                rectTransformSelf.localScale = new Vector3(1, 1, 1);
                break;
            case 1:
                rectTransformSelf.localScale = new Vector3(1, -1, 1);
                break;
            case 2:
                rectTransformSelf.localScale = new Vector3(-1, 1, 1);
                break;
            case 3:
                rectTransformSelf.localScale = new Vector3(-1, -1, 1);
                break;
            default:
                break;
        }
    }

    public void CancelAllInvokeRepeating()
    {
        CommonController.CancelInvoke(this);
        Utility.Destroy(gameObject);
    }
}

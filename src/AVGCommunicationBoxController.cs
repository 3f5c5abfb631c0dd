/*
 * Animates a communication box. Once CommunicationBoxEffect arms it, each physics step lerps the
 * box height between 270 and 825 and advances lerpTime by 0.03. Opening notifies the given
 * AVGPicController when the height reaches 825. Closing also fades the image and, once the height
 * is 270 or below, destroys the box and removes its controller from AVGController's list.
 */
using UnityEngine;
using UnityEngine.UI;

public class AVGCommunicationBoxController : MonoBehaviour
{
    private const float deltaTime = 0.03f;
    RectTransform rectSelf;
    Image imageSelf;
    float lerpTime;
    bool canPlayCommunicationBoxEffect;

    /// <summary>
    /// 是否通信窗口弹出
    /// </summary>
    bool isShowOrDisappear;

    /// <summary>
    /// The lerp factor is lerpTime times this value, and the default of 0 never moves the box. For
    /// example, with 2 the box reaches full height at lerpTime 0.51, the 18th step.
    /// </summary>
    public float lerpSpeed = 0;
    float colorLerp;
    AVGPicController avgPicController;

    void Awake()
    {
        rectSelf = transform.GetComponent<RectTransform>();
        imageSelf = transform.GetComponent<Image>();
    }

    public void CommunicationBoxEffect(bool isShowOrDisappear, AVGPicController avgPicController)
    {
        this.canPlayCommunicationBoxEffect = true;
        this.avgPicController = avgPicController;
        this.isShowOrDisappear = isShowOrDisappear;
    }

    void FixedUpdate()
    {
        // The last step runs at lerpTime 0.99, so lerpSpeed must be above about 1.01 or the box
        // never reaches its target.
        if (canPlayCommunicationBoxEffect && lerpTime <= 1)
        {
            rectSelf.sizeDelta = new Vector2(rectSelf.sizeDelta.x, Mathf.Lerp(isShowOrDisappear ? 273 : 825, isShowOrDisappear ? 825 : 270, lerpTime * lerpSpeed));
            lerpTime += deltaTime;

            if (isShowOrDisappear)
            {
                if (rectSelf.sizeDelta.y >= 825)
                {
                    canPlayCommunicationBoxEffect = false;
                    lerpTime = 0;
                    avgPicController.PicEffectFinish(new object[] { 
                        "Communication"
                    });
                }
            }

            if (!isShowOrDisappear)
            {
                // The alpha reaches 0 on the third step, when colorLerp is 1.2 and is clamped to
                // 1.
                colorLerp += 0.4f;
                imageSelf.color = new Color(imageSelf.color.r, imageSelf.color.g, imageSelf.color.b, Mathf.Lerp(1, 0, colorLerp));
            }

            if (!isShowOrDisappear)
            {
                if (rectSelf.sizeDelta.y <= 270)
                {
                    Utility.Destroy(gameObject);
                    AVGController.Instance.listCommonAVGPicController.Remove(avgPicController);
                }
            }
        }
    }
}

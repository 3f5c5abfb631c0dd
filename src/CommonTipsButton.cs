/*
 * Tracks whether the pointer is over this element. Leaving it, or disabling it, hides the shared
 * tooltip through CommonTipsContent.HideTips.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 图标点击Button
/// </summary>
public class CommonTipsButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{

    private bool _isTipsOn = false;
    public string tipMsg = string.Empty;
    public bool isUseTip = true;
    public bool isTipsOn
    {
        get
        {
            return _isTipsOn;
        }
        // Only a false value has an effect beyond the flag: it hides the tooltip. Setting true
        // only records the state.
        set
        {
            _isTipsOn = value;
            if (!value)
            {
                CommonTipsContent.HideTips();
            }
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnDisable()
    {
        // Hides the tooltip when the element is disabled while the pointer is still over it,
        // because no exit event would follow.
        isTipsOn = false;
    }


    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isTipsOn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isTipsOn = false;
    }
}

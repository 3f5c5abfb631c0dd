/*
 * Shared tooltip kept as one static instance, loaded from the "TipsContent" resource the first
 * time and reused after that. ShowTips reparents the tooltip and sets its canvas sorting order. It
 * places the tooltip at the given position and pulls it back inside a horizontal band. Text colour
 * comes from rank, and the layout depends on type: a short one-line form for the two icon types
 * named below, and a taller form with the intro text otherwise. HideTips only deactivates the
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图标点击显示Tips
/// </summary>
public class CommonTipsContent : _tBaseUIElement<CommonTipsContent>
{
    private static CommonTipsContent _inst;
    public Text textTitle;
    public Text textType;
    public Text textIntro;
    public Text rightAnchorTextTitle;
    public RectMask2D bgRectMask2D;

    /// <summary>
    /// Indexed directly by rank, so rank must be between 0 and 6.
    /// </summary>
    private static readonly string[] RANK_COLOR = new string[] { "#ffffff", "#ffffff", "#d3e05c", "#6fddcb", "#8fc31f", "#ffd800", "#f43641" };
    private static readonly string TEXT_TEMPLATE = "<color={0}>{1}</color>";

    public static void ShowTips(string title, string intro, string type, int rank, Vector3 pos, Transform parent, int order = 0)
    {
        if (!_inst)
        {
            GameObject tipsRes = (GameObject)Resources.Load<GameObject>("TipsContent");
            var newObj = GameObject.Instantiate(tipsRes);
            _inst = newObj.GetComponent<CommonTipsContent>();
        }
        else
        {
            _inst.gameObject.SetActive(true);
            _inst.transform.SetAsLastSibling();
            _inst.GetComponent<TweenScale>().Play();
        }
        _inst.transform.SetParent(parent, false);
        // The sorting order is the parent canvas's order plus the offset; without a parent canvas,
        // the offset alone is used.
        if (parent.GetComponent<Canvas>() != null)
        {
            _inst.GetComponent<Canvas>().sortingOrder = parent.GetComponent<Canvas>().sortingOrder + order;
        }
        else
        {
            _inst.GetComponent<Canvas>().sortingOrder = order;
        }

        _inst.transform.position = pos;

        int dir = 0;
        RectTransform rectTrans = _inst.GetComponent<RectTransform>();

        Vector3[] corners = new Vector3[4];
        rectTrans.GetLocalCorners(corners);

        // If any corner lies outside local x -1024 to 1024, dir records the side. The first corner
        // that fails decides.
        foreach (var corner in corners)
        {
            Vector3 point = rectTrans.localPosition + corner;
            if (point.x < -1024)
            {
                dir = -1;
                break;
            }
            else if (point.x > 1024)
            {
                dir = 1;
                break;
            }
        }

        if (dir != 0)
        {
            Vector3 normalized = rectTrans.localPosition;
            if (dir == -1)
            {
                // Sets x to exactly -774: for x = -900, x - (x + 774) = -900 + 126 = -774. The
                // other branch sets x to 774 in the same way.
                normalized.x -= ((normalized.x + 774));
            }
            else
            {
                normalized.x -= ((normalized.x - 774));
            }
            rectTrans.localPosition = normalized;
        }

        _inst.textType.text = string.Format(TEXT_TEMPLATE, RANK_COLOR[rank], type);
        _inst.textIntro.text = intro;

        // Titles longer than 10 characters use font size 45 instead of 50. This is set even when
        // the compact branch hides textTitle.
        if (title.Length > 10)
        {
            _inst.textTitle.fontSize = 45;
        }
        else
        {
            _inst.textTitle.fontSize = 50;
        }

        // Compares against the enum member names, so the type string must match them exactly.
        if (type.Equals(CommonIconController.IconType.家具.ToString())
            || type.Equals(CommonIconController.IconType.礼物.ToString()))
        {
            _inst.rightAnchorTextTitle.text = string.Format(TEXT_TEMPLATE, RANK_COLOR[rank], title);
            _inst.textIntro.gameObject.SetActive(false);
            _inst.textTitle.gameObject.SetActive(false);
            _inst.rightAnchorTextTitle.gameObject.SetActive(true);


            RectTransform rectTransinst = _inst.GetComponent<RectTransform>();
            // The width is the title's preferred width plus 250, with a fixed height of 120. The
            // box then moves down 80 units.
            rectTransinst.sizeDelta = new Vector2(_inst.rightAnchorTextTitle.GetComponent<Text>().preferredWidth + 250, 120f);
            rectTransinst.localPosition += new Vector3(0f, -80, 0);


            RectTransform bgRect = _inst.uiHolder.GetUIElement<RectTransform>("BGMask/BG");
            bgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120);
            bgRect.anchoredPosition = new Vector2(0, -120f);


        }
        else
        {
            _inst.textTitle.text = string.Format(TEXT_TEMPLATE, RANK_COLOR[rank], title);
            _inst.textIntro.gameObject.SetActive(true);
            _inst.textTitle.gameObject.SetActive(true);
            _inst.rightAnchorTextTitle.gameObject.SetActive(false);

            RectTransform rectTransinst = _inst.GetComponent<RectTransform>();
            // The width is the title's preferred width plus 250, with a height of 220 so there is
            // room for the intro text.
            rectTransinst.sizeDelta = new Vector2(_inst.textTitle.GetComponent<Text>().preferredWidth + 250, 220f);


            RectTransform bgRect = _inst.uiHolder.GetUIElement<RectTransform>("BGMask/BG");
            bgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 220);
            bgRect.anchoredPosition = new Vector2(0, -220f);

        }
    }

    protected override void InitUIElements()
    {
    }

    public static void HideTips()
    {
        // Does nothing if no tooltip has been created yet.
        if (_inst)
        {
            _inst.gameObject.SetActive(false);
        }
    }

	void Start () {
	    
	}
	
	void Update () {
	    
	}
}

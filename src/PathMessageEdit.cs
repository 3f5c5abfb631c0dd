/*
 * A popup for changing a curve's direction. It is built from a prefab on first access to Instance
 * and parented under the map canvas. Show matches the dropdown to the curve's direction and fades
 * the popup in. Picking an option passes the option's index to the curve and fades the popup out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class PathMessageEdit : MonoBehaviour
{

    public CurveController currentCurve;


    public Dropdown direction;

    public int order;

    public static PathMessageEdit instance;

    public static PathMessageEdit Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/PathMessage", ".prefab") as GameObject).GetComponent<PathMessageEdit>();
                instance.transform.SetParent(GameObject.Find("CanvasMap/Map").transform);
                instance.transform.localScale = Vector3.one;
            }
            return instance;
        }
    }

    void Awake()
    {
        // The option order (two-way, forward, reverse) gives indices 0 to 2. Show casts
        // currentDirection straight to one of these indices, so the direction values must follow
        // the same order.
        Dropdown.OptionData optionData1 = new Dropdown.OptionData();
        optionData1.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.双向_81);

        Dropdown.OptionData optionData2 = new Dropdown.OptionData();
        optionData2.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.正向_82);

        Dropdown.OptionData optionData3 = new Dropdown.OptionData();
        optionData3.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.反向_83);
        direction.options.Clear();
        direction.options.Add(optionData1);
        direction.options.Add(optionData2);
        direction.options.Add(optionData3);
        direction.onValueChanged.AddListener(ChangeDirection);
        // This fires ChangeDirection before any Show; with no current curve set, nothing changes.
        direction.value = 2;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void Show(Transform trans, CurveController currentCurve)
    {

        NDebug.Log("显示");
        gameObject.SetActive(true);
        // The curve is cleared before direction.value is set, so the onValueChanged call that this
        // change may fire finds no curve and does not push the value back or close the popup.
        this.currentCurve = null;
        direction.value = (int)currentCurve.currentDirection;
        this.currentCurve = currentCurve;
        NDebug.Log(direction.value);
        transform.position = trans.position;

        UITweenManager.PlayFadeTweens(transform, 0, 1, 0.5f, false, null, Ease.Linear);
    }
    public void Close()
    {

        TweenCallback OnComplete = () =>
        {
            gameObject.SetActive(false);
        };

        // Fades alpha from 1 to 0 over 0.3 seconds, then deactivates the popup; an inactive popup
        // is left as it is.
        if (gameObject.activeSelf)
        {
            UITweenManager.PlayFadeTweens(transform, 1, 0, 0.3f, false, OnComplete, Ease.Linear);
        }
    }

    private void ChangeDirection(int order)
    {
        if (currentCurve != null)
        {
            currentCurve.ChangeDirection(order);
            Close();
        }
    }
}

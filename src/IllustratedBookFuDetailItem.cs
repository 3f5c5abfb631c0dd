/*
 * Shows a single furniture item in a collection's detail list. Owned items are drawn normally and
 * open the furniture info window on click; unowned ones are tinted black and ignore clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class IllustratedBookFuDetailItem: CommonListLabel {
    private Text textType {
        get { return uiHolder.GetUIElement<Text>("Type"); }
    }
    private Text textName {
        get { return uiHolder.GetUIElement<Text>("Name"); }
    }
    private Image picImage {
        get { return uiHolder.GetUIElement<Image>("Pic"); }
    }
    private GameObject black {
        get { return uiHolder.GetUIElement<GameObject>("Black"); }
    }

    protected override void InitUIElements() {

    }
    public override void Awake() {
        base.Awake();
    }
    // Use this for initialization
    public void Start() {
        transform.GetComponent<Button>().onClick.AddListener(ShowFuInfo);
        black.SetActive(false);
    }

    public override void InitData<T>(T data) {
        Init(data as FurnitureInfo);

    }

    public FurnitureInfo info;
    public bool show;
    public void Init(FurnitureInfo info) {
        this.info=info;
        show=Data.GetUserInfo().listFuCollect.Contains(info.id);
        textName.text=info.name;
        // Casting the type to DescribeType prints the enum member's name, or the bare number if no
        // member has that value.
        textType.text=CommonFurnitureListController.GetBigType(info.type)+"/"+((DescribeType)info.type);
        picImage.GetComponent<RectTransform>().sizeDelta=new Vector2(250,250);
        // A black tint on the icon turns unowned furniture into a silhouette.
        picImage.color=show ? Color.white : Color.black;
        CommonController.LoadImageIcon(picImage,"Pics/Icons/Furniture/"+info.code+"_icon",true);
    }
    public void ShowFuInfo() {
        // Only owned items react to clicks, and show is fixed at the moment Init runs.
        if(show) {
            ShowFurnitureInfo.Instance.Show(info);
            CommonAudioController.PlayUI(AudioUI.UI_selete);
        }
    }
}

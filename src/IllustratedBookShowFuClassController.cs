/*
 * A detail window listing every furniture item of one collection. Instance creates it from a
 * prefab on first use, parents it under the object named "Canvas" and keeps it afterwards. The
 * return button only deactivates the window, so later Init calls reuse it. Init shows the window,
 * sets the rank sprite and name, and refills the item list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class IllustratedBookShowFuClassController: _tBaseUIElement<IllustratedBookShowFuClassController> {
    private static IllustratedBookShowFuClassController instance;

    public static IllustratedBookShowFuClassController Instance {
        get {
            if(instance==null) {
                // GameObject.Find("Canvas") must find an active object named Canvas; if it returns
                // null, reading its transform throws and no instance is stored.
                instance=(Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/IllustratedBook/ShowFuClassDetail",".prefab") as GameObject)).GetComponent<IllustratedBookShowFuClassController>();
                instance.transform.SetParent(GameObject.Find("Canvas").transform,false);
            }
            return instance;
        }
    }
    private Text textName {
        get { return uiHolder.GetUIElement<Text>("Windows/UI/txtName"); }
    }
    private Image rankImage {
        get { return uiHolder.GetUIElement<Image>("Windows/UI/Rank"); }
    }
    public Sprite[] rankSprites;
    private Button returnButton {
        get { return uiHolder.GetUIElement<Button>("Windows/UI/btnReturn"); }
    }
    private Transform itemParent {
        get { return uiHolder.GetUIElement<Transform>("Windows/Show/Items"); }
    }

    private Queue<IllustratedBookFuDetailItem> useholders=new Queue<IllustratedBookFuDetailItem>();


    protected override void InitUIElements() {
        // Hiding rather than destroying keeps the static instance alive for the next collection
        // opened.
        returnButton.onClick.AddListener(() => {
            gameObject.SetActive(false);
            CommonAudioController.PlayUI(AudioUI.UI_selete);
        });
    }
    public override void Awake() {
        base.Awake();
    }
    public void Init(FurnitureClassInfo info,List<FurnitureInfo> allInfos,List<int> hasids) {
        gameObject.SetActive(true);
        // Uses the same rank-to-sprite clamp as the collection entry, so rankSprites also needs at
        // least four sprites.
        rankImage.sprite=rankSprites[Mathf.Clamp(info.rank-2,0,3)];
        textName.text=info.name;
        // The whole collection list is passed, owned and unowned items alike.
        itemParent.GetComponent<CommonListController>().InitData(allInfos,string.Empty);
        itemParent.localPosition=new Vector3(10,-15000);
      
    }

    void Start() {

    }
    void Update() {

    }
}

/*
 * One list entry per furniture collection. Init finds every furniture item in the collection,
 * records which of them the user owns, and fills in the rank, icon, name, progress bar, count and
 * year. Clicking the entry hands the collection and both lists to the shared detail window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

public class IllustratedBookFuCollectionItem:
    CommonListLabel {

    private Image rankImage;
    public Sprite[] RankSprites;

    private Image picImage;

    private Text yearText;
    private Text nameText;
    private Text numText;
    private Scrollbar bar;
    public List<int> hasInfoIds=new List<int>();
    private FurnitureClassInfo classinfo;
    private List<FurnitureInfo> allFuInfos=new List<FurnitureInfo>();
    void Awake() {
        // Child components are found by fixed names once in Awake, so the prefab must have Rank,
        // Pic, Year, Name, Num and Scrollbar children and a Button on its root.
        rankImage=transform.Find("Rank").GetComponent<Image>();
        picImage=transform.Find("Pic").GetComponent<Image>();
        yearText=transform.Find("Year").GetComponent<Text>();
        nameText=transform.Find("Name").GetComponent<Text>();
        numText=transform.Find("Num").GetComponent<Text>();
        bar=transform.Find("Scrollbar").GetComponent<Scrollbar>();
        transform.GetComponent<Button>().onClick.AddListener(ShowFuClassBook);
    }
    void Start() {
    }

    public override void InitData<T>(T obj) {
        Init(obj as FurnitureClassInfo);
    }

    public void Init(FurnitureClassInfo classinfo) {
        // Init builds a fresh list each time because the previous list object may already have
        // been handed to the detail window.
        hasInfoIds=new List<int>();
        this.classinfo=classinfo;

        allFuInfos=GameData.listFurnitureInfo.FindAll(fu => fu.collection.id==classinfo.id);

        foreach(FurnitureInfo info in allFuInfos) {
            if(GameData.userInfo.listFuCollect.Contains(info.id)) {
                hasInfoIds.Add(info.id);
            }
        }

        // Rank 2 maps to sprite 0 and rank 5 or higher to sprite 3. Ranks below 2 also use sprite
        // 0, so RankSprites needs at least four entries.
        rankImage.sprite=RankSprites[Mathf.Clamp(classinfo.rank-2,0,3)];

        CommonController.LoadImageIcon(picImage,"Pics/Icons/Furniture/"
            +classinfo.fucode,false);


        nameText.text=classinfo.name;
        bar.size=(float)hasInfoIds.Count/allFuInfos.Count;
        numText.text=hasInfoIds.Count+"/"+allFuInfos.Count;
        if(classinfo.id!=300) {
            var str=classinfo.fucode.Split('_')[0];
            // Keeps only the part of fucode before the first underscore and strips every character
            // that is not a digit or a dot; for example, "ab12_x" becomes "12".
            str=Regex.Replace(str,"[^\\d.\\d]",string.Empty);
            yearText.text=str;
        } else {
            yearText.text=string.Empty;
        }
    }
    void Update() {
    }

    public void ShowFuClassBook() {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        IllustratedBookShowFuClassController.Instance.Init(classinfo,allFuInfos,hasInfoIds);
    }

}

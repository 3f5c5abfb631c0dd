/*
 * Builds and fills the dorm info panel through a lazily created singleton. OpenUI instantiates the
 * panel prefab under a parent, and _InitCtrl looks up its widgets by hierarchy path, creates two
 * DormBonusSet rows and wires the buttons. _UpdateCtrl then writes the floor title and fills
 * pooled ArrangeFurniture rows from the current floor's furniture, sorted by _SortFuniture.
 * Callers push area, comfort and set-bonus data through the Set methods, which rely on the widgets
 * that OpenUI looked up. CloseUI releases the cached prefabs and the panel and clears the
 * singleton, so the next access creates a fresh controller.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;


public class DormInfoController
{
    static DormInfoController _inst = null;
    /// <summary>
    /// The instance is created on first access. Because CloseUI sets _inst to null, the next access
    /// builds a new controller with every field at its default.
    /// </summary>
    public static DormInfoController instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new DormInfoController();
            }

            return _inst;
        }
    }

    const string cUIPrefabPath = "UGUIPrefabs/Dorm/DormInfo";

    const string cBonusPrefabPath = "UGUIPrefabs/Dorm/DormBonus";
    const string cArrangeFurnPrefabPath = "UGUIPrefabs/Dorm/DormArrange";

    Text mTxDormName = null;
    Text mTxComfort = null;
    Image mImgComfort = null;

    Text mTxBonus = null;
    Text mTxBonusDesc = null;

    Text mTxUsedArea = null;

    Button mBtnBack = null;
    Button mBtnClear = null;
    Button mBtnBuy = null;

    GridLayoutGroup mGridFurnitures = null;

    GameObject mUIRoot = null;

    GameObject mBonusPrefab = null;
    GameObject mArrangeFurnPrefab = null;

    /// <summary>
    /// Collection infos whose furniture _SortFuniture lists first. When a field is null, its
    /// priority check is skipped and ordering falls through to rank, score and id.
    /// </summary>
    DormUIController.classInfo mFirstBonus = null;
    DormUIController.classInfo mSecondBonus = null;

    /// <summary>
    /// Row 0 shows the current series and row 1 shows the best other series chosen in
    /// SetClassBonus. The three progress images mirror DormUIController's progress bars by index.
    /// </summary>
    DormBonusSet[] mBonusSet = new DormBonusSet[2];
    Image[] mImgProcessBonus = new Image[3];
    List<ArrangeFurniture> mArrangeFurns = new List<ArrangeFurniture>();

    public DormInfoController()
    { }

    public void OpenUI(Transform parent)
    {
        // While a panel exists, further calls do nothing, so widget lookups and button listeners
        // are set up once per panel.
        if (mUIRoot != null)
            return;

        GameObject prefab = Resources.Load(cUIPrefabPath, typeof(GameObject)) as GameObject;
        mUIRoot = GameObject.Instantiate(prefab);
        mUIRoot.transform.SetParent(parent);
        mUIRoot.transform.localPosition = Vector3.zero;
        mUIRoot.transform.localScale = Vector3.one;
        mUIRoot.transform.localRotation = Quaternion.identity;
        // Lookups run only after the panel is parented and reset, because every FindChild path
        // starts from mUIRoot.
        _InitCtrl();
    }

    public void CloseUI()
    {
        if (_inst == null)
            return;

        mArrangeFurnPrefab = null;
        mBonusPrefab = null;
        mFirstBonus = null;
        mSecondBonus = null;
        if(mUIRoot != null)
        {
            Utility.Destroy(mUIRoot);
        }
        _inst = null;
    }
    void _InitCtrl()
    {
        mTxDormName = mUIRoot.transform.FindChild("BackGround/Main/info/txDormName").GetComponent<Text>();
        mTxComfort = mUIRoot.transform.FindChild("BackGround/Main/info/ctxComfort/txComfort").GetComponent<Text>();
        mImgComfort = mUIRoot.transform.FindChild("BackGround/Main/info/ctxComfort/imgComfortBg/imgComfort").GetComponent<Image>();

        // The bonus prefab is loaded once and cached. If the resource is missing, an exception is
        // thrown before any bonus row is built.
        if (mBonusPrefab == null)
        {
            mBonusPrefab = Resources.Load(cBonusPrefabPath, typeof(GameObject)) as GameObject;
        }
        if (mBonusPrefab == null)
        {
            throw new System.Exception("确保家具加成的prefab路径");
        }

        mTxBonus = mUIRoot.transform.FindChild("BackGround/Main/info/ctxBonus/txBonus").GetComponent<Text>();
        mTxBonusDesc = mUIRoot.transform.FindChild("BackGround/Main/info/ctxBonus/txBonusDesc").GetComponent<Text>();


        for (int i = 0; i < mBonusSet.Length; i++)
        {
            mBonusSet[i] = new DormBonusSet();
            // Rows are found by the names txBonusSet1 and txBonusSet2, and both share the same
            // check-image prefab.
            mBonusSet[i].Init(mUIRoot.transform.FindChild("BackGround/Main/info/ctxBonus/txBonusSet"+(i+1)).gameObject, mBonusPrefab);

        }

        for (int i = 0; i < mImgProcessBonus.Length; i++)
        {
            mImgProcessBonus[i] = mUIRoot.transform.FindChild("BackGround/Main/info/ctxBonus/BonusProgress/Progress" + (i + 1)+"/Image").GetComponent<Image>();
        }

        mTxUsedArea = mUIRoot.transform.FindChild("BackGround/Main/info/ctxUseArea/txUseArea").GetComponent<Text>();

		mBtnClear = mUIRoot.transform.FindChild("BackGround/Main/info/btnClear").GetComponent<Button>();
		// The clear button is hidden, and no listener is attached to it.
		mBtnClear.gameObject.SetActive(false);

		mBtnBuy = mUIRoot.transform.FindChild("BackGround/Main/info/btnSupply").GetComponent<Button>();
		mBtnBuy.onClick.AddListener(OnClickSupply);

		mBtnBack = mUIRoot.transform.FindChild("BackGround/Top/btnBack").GetComponent<Button>();
		mBtnBack.onClick.AddListener(OnBackClick);

        mGridFurnitures = mUIRoot.transform.FindChild("BackGround/Main/info/DormlistTitle/Dormlist/TileHolder").GetComponent<GridLayoutGroup>();

        // This runs last because _UpdateArrangement parents new rows under mGridFurnitures, which
        // is looked up just above.
        _UpdateCtrl();
    }

    /// <summary>
    /// Loads and caches the row prefab on first use, throws if it is missing, and instantiates one
    /// row under the furniture grid with its position, scale and rotation reset.
    /// </summary>
    ArrangeFurniture _AddArrangeFurn()
    {
        if (mArrangeFurnPrefab == null)
        {
            mArrangeFurnPrefab = Resources.Load(cArrangeFurnPrefabPath, typeof(GameObject)) as GameObject;
        }
        if (mArrangeFurnPrefab == null)
        {
            throw new System.Exception("确保放置家具列表的prefab路径");
        }

        GameObject arrange = GameObject.Instantiate(mArrangeFurnPrefab);
        arrange.transform.SetParent(mGridFurnitures.transform);
        arrange.transform.localPosition = Vector3.zero;
        arrange.transform.localScale = Vector3.one;
        arrange.transform.localRotation = Quaternion.identity;

        ArrangeFurniture furn = new ArrangeFurniture();
        furn.Init(arrange);

        return furn;
    }

    void _ClearArrangeFurns()
    {
        for (int i = 0; i < mArrangeFurns.Count; i++)
        {
            mArrangeFurns[i].Clear();
        }

        mArrangeFurns.Clear();
    }

    /// <summary>
    /// Comparator for List.Sort. Items from mFirstBonus's collection come first, then items from
    /// mSecondBonus's collection, then items with higher collection rank, then higher score, and
    /// finally the lower id. Example: two items from unrelated collections, both rank 3, with
    /// scores 10 and 8, put the score-10 item first.
    /// </summary>
    int _SortFuniture(Furniture furn1, Furniture furn2)
    {
        if (furn1.info.collection.id!= furn2.info.collection.id)
        {
            if (mFirstBonus != null)
            {
                if (furn1.info.collection.id == mFirstBonus.id)
                    return -1;
                else if (furn2.info.collection.id == mFirstBonus.id)
                    return 1;
            }
            if (mSecondBonus != null)
            {
                if (furn1.info.collection.id == mSecondBonus.id)
                    return -1;
                else if (furn2.info.collection.id == mSecondBonus.id)
                    return 1;
            }
        }

        if (furn1.info.collection.rank != furn2.info.collection.rank)
        {
            return furn1.info.collection.rank > furn2.info.collection.rank ? -1 : 1;
        }
        else if (furn1.info.score != furn2.info.score)
        {
            return furn1.info.score > furn2.info.score ? -1 : 1;
        }
        else
        {
            return furn1.info.id >= furn2.info.id ? 1 : -1;
        }
    }

    /// <summary>
    /// Wraps only the part of the name before the first '-' in a rich-text colour tag chosen by
    /// rank, and leaves the dash and the rest uncoloured; names without a dash come back unchanged.
    /// Example: "A-B" becomes colorHead + "A" + "&lt;/color&gt;" + "-B".
    /// </summary>
    string _MakeColorName(int rank, string name)
    {
        int index = name.IndexOf("-");
        if (index != -1)
        {
            string colorHead = string.Empty;

            switch ((enumGiftRank)rank)
            {
                case enumGiftRank.SSR:
                    colorHead = "<color=#ffc600>";
                    break;
                case enumGiftRank.SR:
                    colorHead = "<color=#a0e40d>";
                    break;
                case enumGiftRank.R:
                    colorHead = "<color=#8ae3d8>";
                    break;
                default:
                    colorHead = "<color=#dcdbdb>";
                    break;
            }

           return colorHead + name.Substring(0, index) + "</color>" + name.Substring(index);
        }

        return name;
    }

    /// <summary>
    /// Sorts a copy of the floor list, so DormController's own list keeps its order. For each item
    /// it writes the coloured name and the score into a row, reusing pooled rows by index and
    /// creating a new row when the index passes the pool's end.
    /// </summary>
    void _UpdateArrangement()
    {
        List<Furniture> furns = new List<Furniture>();

        furns.InsertRange(0, DormController.instance.listFurnitureCurrentFloor);

        furns.Sort(_SortFuniture);

        int i = 0;
        for (; i < furns.Count; i++)
        {
            ArrangeFurniture furn = null;
            if (mArrangeFurns.Count <= i)
            {
                furn = _AddArrangeFurn();
            }
            else
            {
                furn = mArrangeFurns[i];
            }

            furn.SetData(_MakeColorName(furns[i].info.collection.rank, furns[i].info.name), furns[i].info.score);
        }

        // Pooled rows beyond the furniture count are destroyed and removed. Example: 5 rows for 3
        // items clears indices 3 and 4, then removes 2 entries starting at index 3.
        if (i < mArrangeFurns.Count)
        {
            int temp = i;
            for (; i < mArrangeFurns.Count; i++)
            {
                mArrangeFurns[i].Clear();
            }

            mArrangeFurns.RemoveRange(temp, mArrangeFurns.Count - temp);
        }
    }

    void _UpdateCtrl()
    {
        // The title is the floor number placed between two language-table strings.
        if (mTxDormName != null)
            mTxDormName.text = Data.GetLang(1003)+ DormController.currentFloor + Data.GetLang(20004);

        _UpdateArrangement();
    }

    // 返回按钮点
    void OnBackClick()
    {
        CloseUI();
    }

    // 收纳空间布局
    public void SetArea( int usedArea, int totalArea)
    {
        if (mTxUsedArea != null)
            mTxUsedArea.text = usedArea + "/" + totalArea;
    }

    // 舒适度
    public void SetComfort(int comfort, int totalComfort)
    {
        // Comfort is capped at the total before both the text and the fill. Dividing by at least 1
        // avoids division by zero when the total is 0. Example: 30 of 40 shows "30/40" and fills
        // 0.75; 50 of 40 shows "40/40" and fills 1.
        comfort = Mathf.Min(comfort, totalComfort);

        if (mTxComfort != null)
            mTxComfort.text = comfort + "/" + totalComfort;

        mImgComfort.fillAmount = Mathf.Min(1.0f, (float)comfort / Mathf.Max(totalComfort, 1));
    }

    public void SetClassBonus(string bonus)
    {
        if (mTxBonus != null)
            mTxBonus.text = bonus;
    }

    public void SetClassBonus(Dictionary<int, DormUIController.classInfo> dicClassInfo, DormUIController.classInfo currentInfo, 
        Sprite[] spRank, string bonus)
    {
        // Drops the first character of bonus and shows the rest, and an empty string shows "0".
        // Example: "+12" shows "12".
        SetClassBonus(bonus.Length > 0 ? bonus.Substring(1) : "0");
        
        // With no current series, both bonus rows are hidden and only the hint text remains.
        if(currentInfo == null)
        {          
            mBonusSet[0].ShowBonus(false);
            mBonusSet[1].ShowBonus(false);

            mTxBonusDesc.text = string.Empty;
            mTxBonusDesc.text = "*布置套装家具即可获得套装加成";
        }
        else
        {
            // When the current series has reach thresholds, row 0 shows it. The description then
            // names the first key, in enumeration order, that is above typeNum; if no key is above
            // typeNum, the GetLang(31052) text stays.
            if (currentInfo.reachData.Count > 0)
            {
                mBonusSet[0].ShowBonus(true);
                mBonusSet[0].SetData(currentInfo, spRank);

                mTxBonusDesc.text = Data.GetLang(31052);

                foreach ( int key in currentInfo.reachData.Keys)
                {
                    if (currentInfo.typeNum < key)
                    {
                        mTxBonusDesc.text = Data.GetLang(31047) + key + Data.GetLang(31048) + currentInfo.name + Data.GetLang(31049);
                        break;
                    }
                }
            }
            else
            {
                mBonusSet[0].ShowBonus(false);
                mTxBonusDesc.text = Data.GetLang(31050);
            }

            // Picks the series for row 1. Starting from the first dictionary entry, a later entry
            // that is not the current series and has thresholds replaces the pick if the pick is
            // the current series, or if it has a higher reach, then a higher rank, then a higher
            // typeNum. The first entry is never filtered, so the check below repeats the
            // current-series and empty-threshold tests.
            List<int> dicKeys = new List<int>(dicClassInfo.Keys);
            if (dicKeys.Count > 0)
            {
                DormUIController.classInfo info2 = dicClassInfo[dicKeys[0]];

                for (int i = 1; i < dicKeys.Count; i++)
                {
                    DormUIController.classInfo info1 = dicClassInfo[dicKeys[i]];
                    
                    if(info1.id == currentInfo.id)
                    {
                        continue;
                    }
                    if(info1.reachData.Count == 0)
                    {
                        continue;
                    }

                    if(info2.id == currentInfo.id)
                    {         
                        info2 = info1;
                        continue;              
                    }
                    if (info1.reach > info2.reach)
                    {
                        info2 = info1;
                    }
                    else if (info1.reach == info2.reach)
                    {
                        if(info1.rank > info2.rank)
                        {
                            info2 = info1;
                        }
                        else if (info1.rank == info2.rank)
                        {
                            if(info1.typeNum> info2.typeNum)
                            info2 = info1;
                        }
                    }
                }

                if(info2 != null && info2.id != currentInfo.id  && info2.reachData.Count > 0)
                {
                    mBonusSet[1].ShowBonus(true);
                    mBonusSet[1].SetData(info2, spRank);
                }
                else
                {
                    mBonusSet[1].ShowBonus(false);
                }
            }
            else
            {
                mBonusSet[1].ShowBonus(false);
            }
        }

        // Copies each DormUIController progress bar onto the mImgProcessBonus image at the same
        // index, so the bar count must not exceed three. An active bar shows its parent at 1.6
        // times the bar's width and copies the bar's size as the fill; an inactive bar hides the
        // parent.
        for (int i = 0; i < _tBaseUIInstance<DormUIController>.Instance.progresses.Length; i++)
        {
            if (_tBaseUIInstance<DormUIController>.Instance.progresses[i].gameObject.activeInHierarchy)
            {
                RectTransform parent = mImgProcessBonus[i].gameObject.transform.parent.GetComponent<RectTransform>();
                parent.gameObject.SetActive(true);
                
                RectTransform trans = _tBaseUIInstance<DormUIController>.Instance.progresses[i].GetComponent<RectTransform>();

                parent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, trans.rect.width * 1.6f);
                
                if(i!=0)
                {
                    RectTransform lastTrans = mImgProcessBonus[i-1].gameObject.transform.parent.GetComponent<RectTransform>();
                   
                    // From index 1 on, each parent sits 4 units past the previous parent's x plus
                    // its rect.xMax. Example: a previous parent at x 10 with xMax 50 puts this one
                    // at 64.
                    parent.localPosition = new Vector3(lastTrans.localPosition.x + lastTrans.rect.xMax + 4,0,0);
                }
                

                mImgProcessBonus[i].fillAmount = _tBaseUIInstance<DormUIController>.Instance.progresses[i].size;
            }
            else
            {            
                mImgProcessBonus[i].gameObject.transform.parent.gameObject.SetActive(false);              
            }
        }
    }

    public void OnClickSupply()
    {
        // Opens the gashapon screen through its controller's prefab helper.
        GashaponController.InsatnatiePrefab("GashaponController");
    }
}

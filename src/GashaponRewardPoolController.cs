/*
 * Shows the full contents of a gashapon prize pool as a list of sections. Init finds the template
 * objects, creates a GashaponRewardPool if needed, loads the pool by index and, if it has prizes,
 * builds the view. InitView adds one section for dress gifts, one per furniture collection in the
 * pool's sorted order, and one for other gifts. Each section is a cloned title bar followed by one
 * cloned icon cell per item, all handed to the layout group, which is refreshed once at the end.
 * Close releases the pool so the next Init loads fresh data.
 */
using UnityEngine;
using UnityEngine.UI;

public class GashaponRewardPoolController : CommonWindowController<GashaponRewardPoolController> {
    private GameObject CloseBtn;
    private GameObject TitleBar;
    private GameObject SubItemCell;
    public Sprite[] spriteRare;

    private CommonAutoSizeLayoutGroup layoutGroup;

    private GashaponRewardPool mRewardPool;

    /// <summary>
    /// Looks up the children by name, wires the close button and hides the TitleBar and SubItemCell
    /// templates. These templates serve only as sources for Instantiate.
    /// </summary>
    void Open()
    {
        CloseBtn        = FindChild("CloseBtn");
        TitleBar        = FindChild("TitleBar");
        SubItemCell     = FindChild("SubItemCell");
        layoutGroup     = FindChild("RewardGroup").GetComponent<CommonAutoSizeLayoutGroup>();

        CloseBtn.GetComponent<Button>().onClick.AddListener(() => Close());
        TitleBar.SetActive(false);
        SubItemCell.SetActive(false);

        //ExTextComponent
        InitExTextElement ();
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement ();

    }

    public void Init(int poolIdx)
    {
        NDebug.Log(poolIdx + "号奖池", "");
        Open();

        if (mRewardPool == null)
        {
            mRewardPool = new GashaponRewardPool();
        }

        // A pool with no prize entries returns false, so no section is built and the layout is not
        // refreshed.
        if (!mRewardPool.Init(poolIdx))
            return;

        InitView();
    }

    void InitView()
    {
        //换装
        var skinPrizeList = mRewardPool.GetSkinList();
        if (skinPrizeList != null)
        {
            var skinPrize = skinPrizeList;
            if (skinPrize != null && skinPrize.Count > 0)
            {
                var titleBar = (GameObject)Instantiate(TitleBar);
                // The section's rank icon comes from the first entry only, used as an index into
                // spriteRare.
                titleBar.transform.FindChild("RankIcon").GetComponent<Image>().sprite = spriteRare[skinPrize[0].rank];
                titleBar.transform.FindChild("RankIcon").GetComponent<Image>().SetNativeSize();
                titleBar.transform.FindChild("Theme").GetComponent<Text>().text = Data.GetLang(70009);
                titleBar.transform.FindChild("Desc").GetComponent<Text>().text = Data.GetLang(70010);
                layoutGroup.AddCell(titleBar.transform);

                for (int i = 0, len = skinPrize.Count; i < len; i++)
                {
                    var subItem = (GameObject)Instantiate(SubItemCell);
                    // Gift icons load from Pics/Icons/Gift/ plus the gift code. The furniture
                    // icons below add an _icon suffix to the code.
                    CommonController.LoadImageIcon(subItem.transform.FindChild("ItemImage").GetComponent<Image>(), "Pics/Icons/Gift/" + skinPrize[i].code, true);
                    layoutGroup.AddCell(subItem.transform);
                }
            }
        }

        //家具 
        var furniturePrizeCount = mRewardPool.GetFurnitureListCount();
        // Sections follow the pool's order, which puts higher collection ranks first.
        for(int i = 0, len = furniturePrizeCount; i < len; ++i)
        {
            if(mRewardPool.GetFurnitureList(i) != null)
            {
                var funitureInfoList = mRewardPool.GetFurnitureList(i);
                if (funitureInfoList != null && funitureInfoList.Count > 0)
                {
                    var titleBar = (GameObject)Instantiate(TitleBar);
                    titleBar.transform.FindChild("RankIcon").GetComponent<Image>().sprite = spriteRare[funitureInfoList[0].collection.rank];
                    titleBar.transform.FindChild("RankIcon").GetComponent<Image>().SetNativeSize();
                    // The title and description come from the collection of the group's first
                    // furniture. All furniture in a group share that collection id.
                    titleBar.transform.FindChild("Theme").GetComponent<Text>().text = funitureInfoList[0].collection.name;
                    titleBar.transform.FindChild("Desc").GetComponent<Text>().text = funitureInfoList[0].collection.effect_description;

                    layoutGroup.AddCell(titleBar.transform);

                    for (int j = 0, len2 = funitureInfoList.Count; j < len2; j++)
                    {
                        var subItem = (GameObject)Instantiate(SubItemCell);
                        CommonController.LoadImageIcon(subItem.transform.FindChild("ItemImage").GetComponent<Image>(), "Pics/Icons/Furniture/" + funitureInfoList[j].code + "_icon", true);
                        layoutGroup.AddCell(subItem.transform);
                    }
                }
            }
        }
        
        //礼物
        var giftPrizeList = mRewardPool.GetGiftList();
        if (giftPrizeList != null)
        {
            var giftPrize = giftPrizeList;
            if (giftPrize != null && giftPrize.Count > 0)
            {
                var titleBar = (GameObject)Instantiate(TitleBar);
                titleBar.transform.FindChild("RankIcon").GetComponent<Image>().sprite = spriteRare[giftPrize[0].rank];
                titleBar.transform.FindChild("RankIcon").GetComponent<Image>().SetNativeSize();
                titleBar.transform.FindChild("Theme").GetComponent<Text>().text = Data.GetLang(1000);//礼物
                titleBar.transform.FindChild("Desc").GetComponent<Text>().text = Data.GetLang(70011);//赠送获得好感度
                layoutGroup.AddCell(titleBar.transform);

                for (int i = 0, len = giftPrize.Count; i < len; i++)
                {
                    var subItem = (GameObject)Instantiate(SubItemCell);
                    CommonController.LoadImageIcon(subItem.transform.FindChild("ItemImage").GetComponent<Image>(), "Pics/Icons/Gift/" + giftPrize[i].code, true);
                    layoutGroup.AddCell(subItem.transform);
                }
            }
        }

        // Layout is recalculated once, after every cell has been added.
        layoutGroup.Refresh();
    }

    public override void Close()
    {
        if(mRewardPool != null)
        {
            // Clearing and dropping the pool matters because GashaponRewardPool.Init returns at
            // once after its first load. A kept pool would therefore ignore a new pool index.
            mRewardPool.Clear();
            mRewardPool = null;
        }
        base.Close();
    }
}

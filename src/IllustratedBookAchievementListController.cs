/*
 * Builds and keeps the achievement list. Setup wires the filter buttons and sends an achievement
 * update request. Its response handler creates one holder per achievement info, writes the
 * completion count and percentage to both this panel and the IllustratedBookController instance,
 * then moves the list. Update refreshes every holder at most once per 0.15 seconds. Filtering
 * reuses the existing holders: the first matching ones are re-initialised and the rest hidden, so
 * the holder count stays at the full list length.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class IllustratedBookAchievementListController : _tBaseUIInstance<IllustratedBookAchievementListController>
{
	/// <summary>
	/// Minimum seconds between refresh passes in Update, measured from startTime.
	/// </summary>
	private const float UPDATE_RATE = 0.15f;
	/// <summary>
	/// Created by RequestUpdateAchievementHandler with one holder per achievement info; filtering
	/// changes which info each holder shows, never how many holders exist.
	/// </summary>
	public List<IllustratedBookAchievementItemHolderController> listItemHolder;
	private float startTime;
	public Queue<IllustratedBookAchievementItemController> queueItemPool = new Queue<IllustratedBookAchievementItemController>();

	/// <summary>
	/// Looked up through uiHolder on each access; holders are parented here and ReturnToListTop
	/// shifts its anchored position.
	/// </summary>
	private Transform itemParent {
		get { return uiHolder.GetUIElement<Transform>("ScrollList/Items"); }
	}

	public IllustratedBookAchievementItemController itemPrefab {
		get { return uiHolder.GetUIElement<IllustratedBookAchievementItemController>("ScrollList/Items/Achievement"); }
	}

	public Transform inactiveItemPool {
		get { return uiHolder.GetUIElement<Transform>("ItemPool"); }
	}

	private Text textCompletionNumber {
		get { return uiHolder.GetUIElement<Text>("Top/TitleBG/Num"); }
	}

	private Button btnFilterBG {
		get { return uiHolder.GetUIElement<Button>("Top/FilterBG"); }
	}

	private Text textCurrentFilter {
		get { return uiHolder.GetUIElement<Text>("Top/FilterBG/CurrentFilter/Text"); }
	}

	private Button btnFilterHiddenBG {
		get { return uiHolder.GetUIElement<Button>("Top/FilterBG/Options/HiddenButton"); }
	}

	private GameObject gobjFilterOptions {
		get { return uiHolder.GetUIElement<GameObject>("Top/FilterBG/Options"); }
	}

	private Button btnFilterOptionAll {
		get { return uiHolder.GetUIElement<Button>("Top/FilterBG/Options/Filter1"); }
	}

	private Button btnFilterOptionType1 {
		get { return uiHolder.GetUIElement<Button>("Top/FilterBG/Options/Filter2"); }
	}

	private Button btnFilterOptionType2 {
		get { return uiHolder.GetUIElement<Button>("Top/FilterBG/Options/Filter3"); }
	}

	private Button btnFilterOptionType3 {
		get { return uiHolder.GetUIElement<Button>("Top/FilterBG/Options/Filter4"); }
	}

	public ExText btnReturn {
		get { return uiHolder.GetUIElement<ExText>("Top/TitleBG/Title"); }
	}

	protected override void InitUIElements ()
	{
		// Both the filter background and the hidden button flip the same options panel.
		btnFilterBG.onClick.AddListener(SwitchFilter);
		btnFilterHiddenBG.onClick.AddListener(SwitchFilter);
		// Option 0 means all entries; options 1 to 3 are matched against AchievementInfo.typeSort
		// in FilterList.
		btnFilterOptionAll.onClick.AddListener(() => OnClickFilterOption(0));
		btnFilterOptionType1.onClick.AddListener(() => OnClickFilterOption(1));
		btnFilterOptionType2.onClick.AddListener(() => OnClickFilterOption(2));
		btnFilterOptionType3.onClick.AddListener(() => OnClickFilterOption(3));
		// The list is built only in the response handler, so the panel stays empty until the
		// request completes.
		ConnectionController.CreateConnection<RequestUpdateAchievement>(new RequestUpdateAchievement(), RequestUpdateAchievementHandler);
	}

	private void RequestUpdateAchievementHandler(RequestUpdateAchievement request)
	{
		NDebug.Log("get achievement", string.Empty);
		listItemHolder = new List<IllustratedBookAchievementItemHolderController>();
		for (int i = 0, imax = GameData.listAchievementInfo.Count; i < imax; i++)
		{
			// Holders follow GameData.listAchievementInfo order, so holder i shows info i until a
			// filter reassigns it.
			IllustratedBookAchievementItemHolderController holder = new GameObject("AchievementHolder").AddComponent<IllustratedBookAchievementItemHolderController>();
			holder.transform.SetParent(itemParent, false);
			holder.Init(GameData.listAchievementInfo[i]);
			listItemHolder.Add(holder);
		}
		// For example, 12 completed out of 40 gives "12/40", shown here and on the
		// IllustratedBookController panel.
		string completion = string.Format("{0}/{1}", Data.AchievementCompletedCount(), GameData.listAchievementInfo.Count);
		textCompletionNumber.text = completion;
		_tBaseUIInstance<IllustratedBookController>.Instance.textNumber.text = completion;
		// Multiplying by 1f forces float division: 12 of 40 gives 0.3, formatted by "P0" as 30
		// percent with no decimals and used directly as the 0 to 1 fill amount.
		float percent = 1f * Data.AchievementCompletedCount() / GameData.listAchievementInfo.Count;
		_tBaseUIInstance<IllustratedBookController>.Instance.textPercent.text = percent.ToString("P0");
		_tBaseUIInstance<IllustratedBookController>.Instance.imagePercent.fillAmount = percent;
		ReturnToListTop(listItemHolder.Count);
	}

	void Update()
	{
		// startTime begins at 0, so the first refresh runs once Time.time passes 0.15 seconds.
		if (Time.time - startTime > UPDATE_RATE)
		{
			startTime = Time.time;
			for (int i = 0, imax = listItemHolder.Count; i < imax; i++)
				listItemHolder[i].UpdateInfo();
		}
	}

	private void ReturnToListTop(int listLength)
	{
		// The offset is applied after a 0.1 second delay and scales with the count: 20 entries
		// gives (0, -3000).
		CommonController.Invoke(() => {
			itemParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -150f * listLength);
		}, 0.1f, this, false);
	}

	private void SwitchFilter()
	{
		gobjFilterOptions.SetActive(!gobjFilterOptions.activeSelf);
	}

	private void OnClickFilterOption(int type)
	{
		// The options panel closes on every pick, including an unknown type.
		gobjFilterOptions.SetActive(false);
		switch (type)
		{
		case 0:
			textCurrentFilter.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.全部_141);
			break;
		case 1:
			textCurrentFilter.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.作战类_221);
			break;
		case 2:
			textCurrentFilter.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.收集类_222);
			break;
		case 3:
			textCurrentFilter.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.整备类_223);
			break;
		// Any other type leaves the label and the list as they were.
		default:
			return;
		}
		FilterList(type);
	}

	private void FilterList(int type)
	{
		List<AchievementInfo> listFiltered = null;
		// A positive type keeps entries whose typeSort equals it; 0 uses the full list itself
		// without filtering.
		if (type > 0)
			listFiltered = GameData.listAchievementInfo.FindAll((AchievementInfo info) => info.typeSort == type);
		else
			listFiltered = GameData.listAchievementInfo;
		// With 40 holders and 9 matches, holders 0 to 8 are shown and re-initialised and 9 to 39
		// are hidden. The filtered count can't exceed the holder count, because both come from the
		// same full list.
		for (int i = 0, imax = listItemHolder.Count; i < imax; i++)
		{
			if (i < listFiltered.Count)
			{
				listItemHolder[i].gameObject.SetActive(true);
				listItemHolder[i].Init(listFiltered[i]);
			}
			else
			{
				listItemHolder[i].gameObject.SetActive(false);
			}
		}
		// The offset uses the filtered count, so 9 matches gives (0, -1350).
		ReturnToListTop(listFiltered.Count);
	}
}

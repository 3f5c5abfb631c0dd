/*
 * Builds the full character catalogue with one label per gun info. A gun in the user's collection
 * gets its data; any other gun shows only its id. Collected guns are queued in m_gun2DownloadList.
 * StartDownloadCharacterResource walks that queue, refreshing labels whose small picture exists
 * and stopping at the first missing one. That gun's callback refreshes its label and resumes the
 * walk. OnListMove keeps only labels between world y -7 and 7 active.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IllustratedBookCharacterListController : _tBaseUIInstance<IllustratedBookCharacterListController> 
{
	public Transform transformItems;
	public Dictionary<int, GunInfo> dctGunCollectInfo;
	private List<IllustratedBookCharacterListLabelController> listItem = new List<IllustratedBookCharacterListLabelController>();
	public List<GunInfo> m_gun2DownloadList = new List<GunInfo>();
	GunInfo m_currentDownloadingGunInfo;

	List<int> m_listCharacterId;

	private Text textCharacterCount {
		get { return uiHolder.GetUIElement<Text>("Canvas/Top/FillAmount/Text人形收集数量比");}
	}

	private Text textCharacterPercent {
        get { return uiHolder.GetUIElement<Text>("Canvas/Top/FillAmount/Text人形收集百分比");}
    }

	private Image imageChracterPercent {
        get { return uiHolder.GetUIElement<Image>("Canvas/Top/FillAmount/人形收集饼底");}
    }

	public void CreateCharacterList()
	{
		gameObject.SetActive(true);
		// Running coroutines are stopped and old labels destroyed so a rebuild starts from an
		// empty list.
		StopAllCoroutines();
		foreach (var old in listItem)
		{
			if (old != null)
				Destroy(old.gameObject);
		}
		listItem.Clear();
		m_gun2DownloadList.Clear();
		dctGunCollectInfo = GameData.userInfo.dctGunCollect;
		for (int i = 0, imax = GameData.listGunInfo.Count; i < imax; i++)
		{
			GunInfo data = GameData.listGunInfo.GetDataByIndex(i);
			IllustratedBookCharacterListLabelController go = ((GameObject)GameObject.Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/IllustratedBook/illustratedBookCharacterListLabel"))).GetComponent<IllustratedBookCharacterListLabelController>();
			go.transform.SetParent(transformItems, false);
			listItem.Add(go);
			// ContainsValue scans the collection's values, so this check is linear for each gun.
			if (dctGunCollectInfo.ContainsValue(data))
			{
				m_gun2DownloadList.Add(data);
				go.gunInfo = data;
			}
			else
			{
				go.textEmptyId.text = data.id.ToString();
			}
		}
		transformItems.localPosition = new Vector3(160, -15000);
		foreach (IllustratedBookCharacterListLabelController go in listItem)
			go.ShowItems();
		OnListMove();
		this.GetComponent<ScrollRect>().elasticity = 0.135f;
	}

	void StartDownloadCharacterResource()
	{
		var tempList = new List<GunInfo>();
		foreach (var g in m_gun2DownloadList)
		{
			// A false result records this gun for the callback and stops the walk; a true result
			// refreshes its labels and continues. For queue A, B, C with B missing, A is
			// refreshed, B is recorded, both are removed, and C waits for B's callback.
			if (WebplayerResCenter.CheckSmallPicExist(g, this.transform, new Vector2(0, 0), 0, StartDownloadCharacterResourceCallbackHandler) == false)
			{
				m_currentDownloadingGunInfo = g;
				tempList.Add(g);
				break;
			}
			else
			{
				tempList.Add(g);
				foreach (var l in listItem)
				{
					if (l.gunInfo != null && l.gunInfo.id == g.id)
						l.ShowItems();
				}
			}
		}
		// Removal happens after the loop, because a foreach can't modify the list it enumerates.
		foreach (var g in tempList)
			m_gun2DownloadList.Remove(g);
	}

	public void StartDownloadCharacterResourceCallbackHandler()
	{
		foreach (var l in listItem)
		{
			if (l.gunInfo != null && l.gunInfo.id == m_currentDownloadingGunInfo.id)
				l.ShowItems();			
		}
		foreach (var l in listItem)
		{
			// Uses the same visible band as OnListMove.
			if (l.currentObj != null)
				l.currentObj.SetActive((l.transform.position.y <= 7) && (l.transform.position.y >= -7));
		}
		// Resumes the walk with whatever is still queued.
		StartDownloadCharacterResource();
	}

	public void CreateCharacterListCallbackHandler()
	{
		CreateCharacterList();
	}

	public void OnListMove()
	{
		foreach (var go in listItem)
		{
			// currentObj stays null until ShowItems runs, so those labels are skipped.
			if (go.currentObj != null)
				go.currentObj.SetActive((go.transform.position.y <= 7)&&(go.transform.position.y >= -7));
		}
	}

	protected override void InitUIElements ()
	{
	}
}

/*
 * Builds a list of equipment chosen for retirement, shows the summed retire yields, and sends the
 * retirement to the server in batches. Items come back from the shared equipment list screen
 * through AddEquip. Each is wrapped in a spawned row whose clear button calls back with its id.
 * UpdateResourcePreview recomputes the mp, ammo, mre, part and core fields whenever the selection
 * changes. After every batch has succeeded, the response handler credits those same fields to the
 * player.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using System.Text;
using UnityEngine.UI;

public class FactoryEquipmentRetireController : MonoBehaviour {
	public Text textMp;
	public Text textAmmo;
	public Text textMre;
	public Text textPart;
	public Text textCore;

	public CommonEquipmentListController equipmentListController;

	public GameObject prefabEquipItem;
	public Transform itemHolder;


	/// <summary>
	/// Selection in the order items were added. The retire request and its handler both work from
	/// the front of this list, so this order decides which items go in each batch.
	/// </summary>
	public List<FactorySmallEquipItemController> listSelectedEquipItem = new List<FactorySmallEquipItemController>();

	/// <summary>
	/// Only ever incremented, so ids stay unique even after rows are cleared.
	/// </summary>
	private int nextItemId = 0;

	/// <summary>
	/// Largest number of equipment ids sent in one retire request; longer selections are sent over
	/// several rounds.
	/// </summary>
	const int MAX_RETIRE_NUM = 50;

	public int mp;
	public int ammo;
	public int mre;
	public int part;
	public int core;

	void Awake()
	{
		FactoryController.ResetFormEvent += FactoryController_ResetFormEvent;
	}

	void FactoryController_ResetFormEvent ()
	{
		OnClickClearAll();
	}

	/// <summary>
	/// Rebuilds the totals from zero by summing each selected item's retire values, so it gives the
	/// right result after any add, clear or clear-all.
	/// </summary>
	public void UpdateResourcePreview()
	{
		mp = 0;
		ammo = 0;
		mre = 0;
		part = 0;
		core = 0;

		foreach (FactorySmallEquipItemController target in listSelectedEquipItem) {
			mp += target.equip.info.retireMp;
			ammo += target.equip.info.retireAmmo;
			mre += target.equip.info.retireMre;
			part += target.equip.info.retirePart;
		}

		textMp.text = mp.ToString ();
		textAmmo.text = ammo.ToString ();
		textMre.text = mre.ToString ();
		textPart.text = part.ToString ();
		textCore.text = core.ToString ();
 	}


	public void AddEquip(List<Equip> listAddedEquip)
	{
		foreach (Equip target in listAddedEquip) {
			FactorySmallEquipItemController go = Instantiate (prefabEquipItem).GetComponent<FactorySmallEquipItemController> ();
			// The id passed is a running counter, unique per added item; OnClickClear later finds the item
			// by this id.
			go.Init (nextItemId++, target,OnClickClear,itemHolder);
			listSelectedEquipItem.Add (go);
		}
		UpdateResourcePreview ();
		itemHolder.localPosition = new Vector3 (0f,5000);
	}
	

	/// <summary>
	/// Called by a row's clear button with the id it was given in AddEquip. It removes that row
	/// from the list, destroys it and refreshes the totals.
	/// </summary>
	public void OnClickClear(int id)
	{
		CommonAudioController.PlayUI (AudioUI.UI_cancel);
		FactorySmallEquipItemController go = listSelectedEquipItem.Find (i=>i.id == id);
		listSelectedEquipItem.Remove (go);
		Destroy (go.gameObject);
		UpdateResourcePreview ();
	}

	public void OnClickClearAll()
	{		
		foreach (FactorySmallEquipItemController go in listSelectedEquipItem) {
			Destroy (go.gameObject);
		}
		listSelectedEquipItem.Clear ();
		UpdateResourcePreview ();
	}

	/// <summary>
	/// Opens the shared equipment list in retire mode. If no equipment in GameData is both
	/// unattached (gun is null) and unlocked, a message box is shown and the list is not opened.
	/// Already selected items are passed as the ignore list so they cannot be picked twice, and
	/// this panel hides itself while the list is up.
	/// </summary>
	public void OnClickAdd()
	{
		CommonAudioController.PlayUI (AudioUI.UI_selete);
		if (GameData.listEquip.FindAll(
			equip=>equip.gun == null 
			&& equip.isLocked == false
		).Count == 0) {
			CommonController.MessageBox (Data.GetLang (100016));
			return;
		}
		List<Equip> list = new List<Equip> ();
		foreach (FactorySmallEquipItemController controller in listSelectedEquipItem) {
			list.Add (controller.equip);
		}

		equipmentListController.listCustomIgnoreEquip = list;
		equipmentListController.listCheckedEquip = new List<Equip> ();
		equipmentListController.CreateList (
			EquipListType.Retire, 
			this.gameObject
		);
		this.gameObject.SetActive (false);
	}

	public void OnClickRetire()
	{
        CommonAudioController.PlayUI(AudioUI.UI_OK);
        if (listSelectedEquipItem.Count == 0)
        {
	        return;
        }

        // Casts rank to int. If any item is above 2, a confirm box is shown and the request runs
        // only from its confirm action.
        if (listSelectedEquipItem.Exists(i => (int) i.equip.info.rank > 2))
        {
			CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.注意当前选择的装备中存_84), RequestRetireEquipment);
		}
        else
        {
	        RequestRetireEquipment();
        }		
	}

    /// <summary>
    /// Writes {"equips": [id, ...]} with the ids of at most the first MAX_RETIRE_NUM selected
    /// items; with 120 items the first call sends items 0 to 49.
    /// </summary>
    public void RequestRetireEquipment()
    {		
		StringBuilder builder = new StringBuilder ();
		JsonWriter writer = new JsonWriter (builder);
		writer.WriteObjectStart ();
		writer.WritePropertyName ("equips");
		writer.WriteArrayStart ();
		for (int i = 0; i < Mathf.Min(MAX_RETIRE_NUM,listSelectedEquipItem.Count); i++) {
			writer.Write (listSelectedEquipItem [i].equip.id);
		}
		writer.WriteArrayEnd ();
		writer.WriteObjectEnd();

		ConnectionController.CreateConnection (RequestUrls.EquipmentRetire, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.拆解装备_30), builder, RequestRetireEquipmentHandle);
    }

	/// <summary>
	/// On success, removes the same leading batch that was sent, from both GameData and the screen,
	/// by taking index 0 repeatedly. If items remain, the next batch is requested, so 120 items go
	/// out as 50, 50 and 20. The totals are not recomputed between rounds, so once the list empties
	/// the player is credited with the yield of the whole original selection. If the check fails,
	/// nothing is removed.
	/// </summary>
	void RequestRetireEquipmentHandle(WWW www)
	{
		if (ConnectionController.CheckONE (www.text)) {
			// count is fixed before the loop because each pass shrinks the list.
			for (int i = 0, count = Mathf.Min(MAX_RETIRE_NUM,listSelectedEquipItem.Count); i < count; i++) {
				GameData.listEquip.Remove (listSelectedEquipItem[0].equip);
				Destroy(listSelectedEquipItem[0].gameObject);
				listSelectedEquipItem.RemoveAt(0);			
			}
			if (listSelectedEquipItem.Count == 0) {
				GameData.userInfo.mp += mp;
				GameData.userInfo.ammo += ammo;
				GameData.userInfo.part += part;
				GameData.userInfo.mre += mre;
				GameData.userInfo.core += core;
				OnClickClearAll ();
			} else {
				RequestRetireEquipment ();
			}
			CommonTopController.TriggerRefershResourceEvent ();
		}
	}
}

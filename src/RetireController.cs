/*
 * Builds the batch of guns to retire on the factory screen. Each added gun becomes an item in
 * listSelectedGunItem, and every change recomputes the resource totals shown. A retire request
 * sends at most 50 gun ids. The response handler removes those guns and sends the next request
 * until the list is empty, then credits the totals to the user. Subscribing in Awake and
 * unsubscribing in OnDestroy lets a factory reset clear the selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using GF.Battle;
using UnityEngine.UI;
using System;
using LitJson;

public class RetireController : MonoBehaviour
{

    private const int MAX_RETIRE_NUM = 50;
    public Text textMp;
    public Text textAmmo;
    public Text textMre;
    public Text textPart;
    public Text textCore;
    public CommonCharacterListController characterListController;
    public List<FactorySmallGunItemController> listSelectedGunItem = new List<FactorySmallGunItemController>();
    public Transform itemHolder;
    public int mp;
    public int ammo;
    public int mre;
    public int part;
    public int core;
    private int nextItemId;
    void Awake()
    {
        FactoryController.ResetFormEvent += new FactoryController.ResetForm(FactoryController_ResetFormEvent);
    }

    void OnDestroy()
    {
        // Removal works with a fresh delegate because delegates are equal when their target and
        // method match.
        FactoryController.ResetFormEvent -= new FactoryController.ResetForm(FactoryController_ResetFormEvent);
    }

    void FactoryController_ResetFormEvent()
    {
        OnClickClearAll();
    }


    /// <summary>
    /// Each total restarts from zero and sums the per-gun retire values. Core comes from
    /// Ratio.retireGetCore indexed by rank - 2, so rank 2 reads entry 0 and rank 5 reads entry 3.
    /// </summary>
    public void UpdateResourcePreview()
    {
        mp = 0;
        ammo = 0;
        mre = 0;
        part = 0;
        core = 0;
        foreach (FactorySmallGunItemController item in listSelectedGunItem)
        {
            mp += item.gun.info.retireMp;
            ammo += item.gun.info.retireAmmo;
            mre += item.gun.info.retireMre;
            part += item.gun.info.retirePart;
            core += Ratio.retireGetCore[item.gun.info.rank - 2];
        }
        textMp.text = mp+"";
        textAmmo.text = ammo+"";
        textMre.text = mre + "";
        textPart.text = part+"";
        textCore.text = core + "";
    }


    public void AddGun(List<Gun> listAddedGun)
    {
        foreach (Gun gun in listAddedGun)
        {
            var obj = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Factory/SmallGunItem", ".prefab", null)) as GameObject;
            var item = obj.GetComponent<FactorySmallGunItemController>();
            // Each item gets an id from a running counter, and OnClickClear finds items by that id;
            // ids are never reused, so Find returns the matching item even after removals.
            item.Init(nextItemId++, gun, OnClickClear, itemHolder);
            listSelectedGunItem.Add(item);
        }
        UpdateResourcePreview();
        itemHolder.localPosition = new Vector3(0, 5000, 0);
   
    }

    public void OnClickClear(int id)
    {
        CommonAudioController.PlayUI(AudioUI.UI_cancel);
        // The item is found by the id it was given in AddGun.
        var gun = listSelectedGunItem.Find((i) => i.id == id);
        listSelectedGunItem.Remove(gun);
        Destroy(gun.gameObject);
        UpdateResourcePreview();
    }

    public void OnClickClearAll()
    {
        foreach (FactorySmallGunItemController item in listSelectedGunItem)
        {
            Destroy(item.gameObject);
        }
        listSelectedGunItem.Clear();
        UpdateResourcePreview();
    }

    public void OnClickAdd()
    {

        CommonAudioController.PlayUI(AudioUI.UI_selete);


        // When no gun is both normal and unlocked, a message is shown and no list opens.
        if (GameData.listGun.FindAll(gun => gun.status == GunStatus.normal && !gun.isLocked).Count == 0)
        {
            CommonController.MessageBox(Data.GetLang(100015));
            return;
        }


        // The ignore list is rebuilt on every open from the guns already selected, plus the gun at
        // team 1 location 1. This keeps those guns from being picked. The checked list is reset
        // and this panel hides while the list is shown.
        var list = new List<Gun>();
        foreach (FactorySmallGunItemController item in listSelectedGunItem)
        {
            list.Add(item.gun);
        }
        characterListController.listCustomIgnoreGun = list;
        characterListController.listCustomIgnoreGun.Add(GameData.listGun.Find(g => g.teamId == 1 && g.location == 1));
        characterListController.listCheckedGun = new List<Gun>();
        characterListController.CreateList(ListType.retire, gameObject);
        gameObject.SetActive(false);
    }

    public void OnClickRetire()
    {
        CommonAudioController.PlayUI(AudioUI.UI_OK);
        if (listSelectedGunItem.Count == 0)
        {
            return;
        }
        // If any selected gun has a number above 1, a level above 1 or a rank above 2, the player
        // must confirm first, with RequestRetireGun as the confirm callback.
        if (listSelectedGunItem.Exists(i => i.gun.number > 1 || i.gun.level>1 || i.gun.info.rank>2))
        {
            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.注意当前选择的角色中存_85), RequestRetireGun, null, false);
            return;
        }
        RequestRetireGun();
    }

    public void RequestRetireGun()
    {
        var sb = new StringBuilder();
        var jw = new JsonWriter(sb);
        jw.WriteArrayStart();
        // At most MAX_RETIRE_NUM ids are written, starting from the front of the list. With 120
        // guns selected, the first request carries 50 ids.
        for (int i = 0; i < Mathf.Min(MAX_RETIRE_NUM, listSelectedGunItem.Count); i++)
        {
            jw.Write(listSelectedGunItem[i].gun.id);

        }
        jw.WriteArrayEnd();
        ConnectionController.CreateConnection(RequestUrls.RetireGun, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求拆解_78), sb, RequestRetireGunHandle, null, false);     
    }

    private void RequestRetireGunHandle(WWW www)
    {
        if (ConnectionController.CheckONE(www.text))
        {      
            // On success, the same number of items is removed from the front, matching the ids
            // just sent. Each gun's equipment is detached before the gun leaves GameData.listGun.
            // With 120 guns, the batches go 50, 50 and 20.
            for (int i = 0, count = Mathf.Min(MAX_RETIRE_NUM, listSelectedGunItem.Count); i < count; i++)
            {
                var item = listSelectedGunItem[0];
                for (int j = 0; j < item.gun.equipList.Count; j++)
                {
                    var e = item.gun.equipList[j];

                    e.gunId = 0;
                    e.slotWithGun = 0;
                    e.gun = null;
                }
                item.gun.equipList.Clear();
                GameData.listGun.Remove(item.gun);
                Destroy(item.gameObject);
                listSelectedGunItem.RemoveAt(0);
             
            }
            // mp and the other totals still cover the whole selection, because the batch loop
            // never recomputes them. They are credited once, when the list empties, and
            // OnClickClearAll then resets them to zero.
            if (listSelectedGunItem.Count == 0)
            {
                GameData.userInfo.mp += mp;
                GameData.userInfo.ammo += ammo;
                GameData.userInfo.part += part;
                GameData.userInfo.mre += mre;
                GameData.userInfo.core += core;
                OnClickClearAll();
            }
            else
            {
                RequestRetireGun();
            }


            // The top resource display refreshes after every successful batch, including ones that
            // leave guns still queued.
            CommonTopController.TriggerRefershResourceEvent();
        }
    }
}

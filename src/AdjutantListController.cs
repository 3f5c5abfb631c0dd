/*
 * Builds a scrollable list of NPCs and guns that can be chosen as adjutant, with a type filter.
 * InitUIElements wires the buttons, fills the candidate lists from GameData and builds one holder
 * per visible entry, and picking a filter rebuilds the list. Holders are light placeholders: only
 * a holder near the viewport borrows an AdjutantListLabel, taking one from queueIdleItem or
 * creating one, and it returns the label to the queue when it scrolls out. Scroll events raise a
 * counter that Update spends on throttled visibility passes over every holder. Close empties the
 * candidate lists and destroys the holders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

public class AdjutantListController : _tBaseUIInstanceDynamic<AdjutantListController> {

    /// <summary>
    /// Current filter. With all, NPCs are shown followed by guns; npc shows only NPCs; any other
    /// value shows only guns whose type number equals it.
    /// </summary>
    AdjutantType filteredGunType = AdjutantType.all;

    /// <summary>
    /// Filter icon sprites, indexed by the filter's integer value; fetched from this GameObject in
    /// _Init.
    /// </summary>
    AdjutantListSprites mSpriteResource;

    /// <summary>
    /// Candidates in display order: NPCs in GameData order, and guns unique by GunInfo and sorted
    /// in _Init. mVecFliterGun holds the guns that passed the last filter.
    /// </summary>
    List<NpcInfo> mVecNpcForChoose = new List<NpcInfo> ();
    List<GunInfo> mVecGunForChoose = new List<GunInfo> ();
    List<GunInfo> mVecFliterGun;

    /// <summary>
    /// Labels that are inactive and attached to no holder, shared by all holders. A holder takes
    /// from here before creating a new label and gives its label back in Hide.
    /// </summary>
    public Queue<AdjutantListLabel> queueIdleItem = new Queue<AdjutantListLabel> ();
    /// <summary>
    /// One holder per displayed entry, in display order; rebuilt by CreateList and destroyed by
    /// _ClearItems.
    /// </summary>
    public List<AdjutantListLabelHolderController> listHolder = new List<AdjutantListLabelHolderController> ();

    /// <summary>
    /// Every UI element is looked up by path through uiHolder on each access, so these paths must
    /// match the prefab hierarchy.
    /// </summary>
    ExButton btnCancel {
        get { return uiHolder.GetUIElement<ExButton> ("Top/ButtonCancel"); }
    }

    ExButton btnFliter {
        get { return uiHolder.GetUIElement<ExButton> ("Left/Background/ButtonTypeFliter"); }
    }

    ExButton btnFliterAll {
        get { return uiHolder.GetUIElement<ExButton> ("Left/Background/ButtonTypeFliter/TypeHolder/All"); }
    }

    ExButton btnFliterHandGun {
        get { return uiHolder.GetUIElement<ExButton> ("Left/Background/ButtonTypeFliter/TypeHolder/HandGun"); }
    }

    ExButton btnFliterSubmachinegun {
        get { return uiHolder.GetUIElement<ExButton> ("Left/Background/ButtonTypeFliter/TypeHolder/Submachinegun"); }
    }

    ExButton btnFliterSniperRifle {
        get { return uiHolder.GetUIElement<ExButton> ("Left/Background/ButtonTypeFliter/TypeHolder/SniperRifle"); }
    }

    ExButton btnFliterAssaultRifle {
        get { return uiHolder.GetUIElement<ExButton> ("Left/Background/ButtonTypeFliter/TypeHolder/AssaultRifle"); }
    }

    ExButton btnFliterMachinegun {
        get { return uiHolder.GetUIElement<ExButton> ("Left/Background/ButtonTypeFliter/TypeHolder/Machinegun"); }
    }

    ExButton btnFliterShotgun {
        get { return uiHolder.GetUIElement<ExButton> ("Left/Background/ButtonTypeFliter/TypeHolder/Shotgun"); }
    }

    ExButton btnFliterNpc {
        get { return uiHolder.GetUIElement<ExButton> ("Left/Background/ButtonTypeFliter/TypeHolder/Npc"); }
    }

    GameObject goFliter {
        get { return uiHolder.GetUIElement<GameObject> ("Left/Background/ButtonTypeFliter/TypeHolder"); }
    }

    Image imageCurrentFilter {
        get { return uiHolder.GetUIElement<Image> ("Left/Background/ButtonTypeFliter/Current"); }
    }

    Transform transformItems {
        get { return uiHolder.GetUIElement<GameObject> ("Scroll/Items").transform; }
    }

    ScrollRect scrollList {
        get { return uiHolder.GetUIElement<ScrollRect> ("Scroll"); }
    }

    protected override void InitUIElements () {
        btnCancel.AddOnClick (Close, AudioUI.UI_default);
        // -1 only opens or closes the filter dropdown. The values 0 to 7 select a filter and are
        // cast straight to AdjutantType, so they must match that enum's values.
        btnFliter.AddOnClick (() => OnClickFilterButton (-1), AudioUI.UI_default);
        btnFliterAll.AddOnClick (() => OnClickFilterButton (0), AudioUI.UI_default);
        btnFliterHandGun.AddOnClick (() => OnClickFilterButton (1), AudioUI.UI_default);
        btnFliterSubmachinegun.AddOnClick (() => OnClickFilterButton (2), AudioUI.UI_default);
        btnFliterSniperRifle.AddOnClick (() => OnClickFilterButton (3), AudioUI.UI_default);
        btnFliterAssaultRifle.AddOnClick (() => OnClickFilterButton (4), AudioUI.UI_default);
        btnFliterMachinegun.AddOnClick (() => OnClickFilterButton (5), AudioUI.UI_default);
        btnFliterShotgun.AddOnClick (() => OnClickFilterButton (6), AudioUI.UI_default);
        btnFliterNpc.AddOnClick (() => OnClickFilterButton (7), AudioUI.UI_default);

        // Scroll movement only schedules visibility passes, which Update runs; no holder is
        // updated here.
        scrollList.onValueChanged.AddListener ((pos) => OnListMove ());
        // _Init must run before CreateList, because CreateList builds holders from the candidate
        // lists that _Init fills.
        _Init ();
        CreateList ();
    }

    void _Init () {
        // NPCs are copied in index order, with no deduplication.
        for (int i = 0; i < GameData.listNpcInfo.Count; i++) {
            mVecNpcForChoose.Add (GameData.listNpcInfo.GetDataByIndex (i));
        }

        // Several owned guns can share one GunInfo; the Contains check keeps each GunInfo once.
        for (int i = 0; i < GameData.listGun.Count; i++) {
            if (!mVecGunForChoose.Contains (GameData.listGun[i].info)) {
                mVecGunForChoose.Add (GameData.listGun[i].info);
            }
        }

        // Highest rank first, then lower id first. E.g. (rank 5, id 20), (rank 3, id 10), (rank 5,
        // id 15) sort to ids 15, 20, 10.
        mVecGunForChoose.Sort (
            (left, right) => {
                if (left.rank != right.rank) {
                    return left.rank > right.rank ? -1 : 1;
                }

                if (left.id < right.id) {
                    return -1;
                }

                return 1;
            }
        );
        mSpriteResource = gameObject.GetComponent<AdjutantListSprites> ();
        mVecFliterGun = null;
        listHolder.Clear ();
    }

    public void OnClickFilterButton (int type) {

        // -1 toggles the dropdown and keeps the current filter. Any other value hides the
        // dropdown, rebuilds the list and swaps the current-filter icon.
        if (type == -1) {
            goFliter.SetActive (!goFliter.activeSelf);
        } else {
            goFliter.SetActive (false);
            filteredGunType = (AdjutantType) type;
            CreateList ();
            // The icon array needs an entry for every filter value; e.g. filter 3 reads
            // arrSpriteFilterIcon[3].
            imageCurrentFilter.sprite = mSpriteResource.arrSpriteFilterIcon[(int) filteredGunType];
        }
    }

    AdjutantListLabelHolderController _GetHolder () {
        // Each holder is a fresh prefab instance. Its label is attached later, by the holder's own
        // UpdateInfo.
        return UnityEngine.Object.Instantiate (ResManager.GetObjectByPath ("UGUIPrefabs/Adjutant/AdjutantListLabelHolder", ".prefab") as GameObject).GetComponent<AdjutantListLabelHolderController> ();
    }

    public void CreateList () {
        // Idle labels stay parented under the holder that hid them, and those holders are removed
        // next, so the queue is emptied along with them.
        queueIdleItem.Clear ();
        _ClearItems ();

        scrollList.elasticity = 0f;
        // NPC entries are added first, so under the all filter they come before every gun.
        if (filteredGunType == AdjutantType.npc || filteredGunType == AdjutantType.all) {

            foreach (NpcInfo npcInfo in mVecNpcForChoose) {
                AdjutantListLabelHolderController holder = _GetHolder ();
                holder.npcInfo = npcInfo;
                holder.Init (this, transformItems);
                listHolder.Add (holder);
            }
        }

        if (filteredGunType != AdjutantType.npc) {
            // Passes every gun under the all filter. Otherwise the gun type and the filter are
            // compared as integers; e.g. filter 2 keeps only guns whose type is 2.
            Predicate<GunInfo> match = (GunInfo g) => {
                if (filteredGunType != AdjutantType.all && (int) g.type != (int) filteredGunType) {
                    return false;
                }
                return true;
            };

            mVecFliterGun = mVecGunForChoose.FindAll (match);
            foreach (GunInfo gunInfo in mVecFliterGun) {
                AdjutantListLabelHolderController holder = _GetHolder ();
                holder.gunInfo = gunInfo;
                holder.Init (this, transformItems);
                listHolder.Add (holder);
            }
        }
        // The item container is moved to a fixed local position after every rebuild. No holder has
        // a label until an UpdateInfo pass runs.
        transformItems.localPosition = new Vector3 (4f, -15000f);
    }

    /// <summary>
    /// Coroutine version of the visibility pass; it yields until the end of the frame after holders
    /// 0, 6, 12 and so on.
    /// </summary>
    IEnumerator UpdateInfos () {
        for (int i = 0; i < listHolder.Count; i++) {
            listHolder[i].UpdateInfo ();
            if (i % 6 == 0) {
                yield return new WaitForEndOfFrame ();
            }
        }
    }

    /// <summary>
    /// Destroys every holder object and empties listHolder; the idle queue is left as it is.
    /// </summary>
    void _ClearItems () {
        for (int i = 0; i < listHolder.Count; i++) {
            Utility.Destroy (listHolder[i].gameObject);
        }
        listHolder.Clear ();
    }

    /// <summary>
    /// The candidate lists are cleared before closing, so a later _Init starts from empty lists.
    /// </summary>
    public override void Close () {
        mVecGunForChoose.Clear ();
        mVecNpcForChoose.Clear ();
        _ClearItems ();
        base.Close ();
    }

    /// <summary>
    /// Number of pending visibility passes. Each scroll event adds one, and an event that finds the
    /// count above 2 sets it to 2, so it stays between 0 and 3.
    /// </summary>
    int checkTimes = 0;
    float lastCheckTime;
    public void OnListMove () {
        checkTimes = checkTimes > 2 ? 2 : checkTimes + 1;
    }

    /// <summary>
    /// Runs one pass over all holders at most every 0.2 s while passes are pending, so a scroll
    /// still gets up to three follow-up passes after it stops.
    /// </summary>
    void Update () {
        if (checkTimes == 0 || Time.time - lastCheckTime < 0.2f) {
            return;
        }

        lastCheckTime = Time.time;
        for (int i = 0, iMax = listHolder.Count; i < iMax; ++i) {
            listHolder[i].UpdateInfo ();
        }
        checkTimes--;
    }
}

/*
 * Shows the player's guns as a filterable, sortable list of spawned item prefabs and hands the
 * chosen gun back through the static newData field. CreateList takes guns from GameData.listGun,
 * filters and sorts them by sortType, then instantiates one item per gun and points each item's
 * selectHandler at OnClickItem. Selecting an item stores the gun in newData and calls
 * OnReturnClicked, which destroys every item, empties both lists and hides this object. Start
 * resets the type filter to all and the sort to level.
 */
using GF.Battle;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FactoryCharacterListController : MonoBehaviour
{
    public enum SortType
    {
        level,
        rank,
        get,
        id,
        favor,
        damage
    }

    public Image[] arrImageSortButton;

    public GunType filteredGunType;

    public List<Gun> listFilteredGun;

    public SortType sortType;

    [HideInInspector]
    public List<FactoryCharacterListItemController> listItem = new List<FactoryCharacterListItemController>();

    public GameObject prefabCharacterItem;

    public Transform itemContainer;

    /// <summary>
    /// The extra predicate is applied only when filteredGunType is all. A specific gun type ignores
    /// it.
    /// </summary>
    private Predicate<Gun> gunFilter;

    /// <summary>
    /// Static, so it is shared by every instance. It holds the most recently picked gun and is
    /// written only by OnClickItem in this class.
    /// </summary>
    public static object newData;

    private void Start()
    {
        this.filteredGunType = GunType.all;
        this.sortType = SortType.level;
    }

    public void SetFilter(Predicate<Gun> filter)
    {
        this.gunFilter = filter;
    }

    /// <summary>
    /// Pressing the already active button keeps the existing items; otherwise they are destroyed
    /// and the list is rebuilt.
    /// </summary>
    public void OnClickSortBotton(int type)
    {
        // Because of this early return, the sortType checks inside each case below always pass.
        if (this.sortType == (SortType)type) return;
        // Items are destroyed before the switch, so an index other than 0, 1 or 2 clears the list
        // and recolours the buttons without rebuilding anything.
        foreach (FactoryCharacterListItemController factoryCharacterListItemController in this.listItem)
        {
            UnityEngine.Object.Destroy(factoryCharacterListItemController.gameObject);
        }
        this.listItem.Clear();
        Image[] array = this.arrImageSortButton;
        for (int i = 0; i < array.Length; i++)
        {
            // Every button is reset to white, then the pressed one (type must be a valid index) is
            // tinted orange.
            array[i].color = new Color(1f, 1f, 1f);
        }
        this.arrImageSortButton[type].color = new Color(1f, 0.6627451f, 0f);
        switch (type)
        {
            case 0:
                if (this.sortType != SortType.level)   //需要刷新
                {
                    this.sortType = SortType.level;
                    this.CreateList();
                }
                break;
            case 1:
                if (this.sortType != SortType.rank)
                {
                    this.sortType = SortType.rank;
                    this.CreateList();
                }
                break;
            case 2:
                if (this.sortType != SortType.get)
                {
                    this.sortType = SortType.get;
                    this.CreateList();
                }
                break;
        }
    }

    public void CreateList()
    {
        //遍历枪列表，挑出符合filteredGunType的
        if (filteredGunType == GunType.all)
        {
            // Copies the list because Sort works in place. Sorting without a copy would reorder
            // the shared GameData.listGun, whereas FindAll below already returns a new list.
            listFilteredGun = new List<Gun>(GameData.listGun);
            if (gunFilter != null)
            {
                listFilteredGun = listFilteredGun.FindAll(gunFilter);
            }
        }
        else
        {
            listFilteredGun = GameData.listGun.FindAll(sp => sp.info.type == this.filteredGunType);
        }

        // Only level, get and rank have a comparer; id, favor and damage keep the filtered order.
        // List.Sort is not stable, so guns that compare equal may come out in any order.
        switch (sortType)
        {
            case SortType.level:
                {
                    // All three comparers sort descending: highest level, newest id or highest
                    // rank first. They return 0 on ties.
                    listFilteredGun.Sort((Gun left, Gun right) =>
                    {
                        if (left.level > right.level)
                        {
                            return -1;
                        }
                        if (left.level < right.level) return 1;
                        return 0;
                    });
                }
                break;
            case SortType.get:
                {
                    listFilteredGun.Sort((Gun left, Gun right) =>
                    {
                        if (left.id > right.id)
                        {
                            return -1;
                        }
                        if (left.id < right.id) return 1;
                        return 0;
                    });
                }
                break;
            case SortType.rank:
                {
                    listFilteredGun.Sort((Gun left, Gun right) =>
                    {
                        if (left.info.rank > right.info.rank)
                        {
                            return -1;
                        }
                        if (left.info.rank < right.info.rank) return 1;
                        return 0;
                    });
                }
                break;
        }
        // One prefab per gun. SetParent with false keeps the prefab's local layout instead of its
        // world position.
        foreach (var itGun in listFilteredGun)
        {
            FactoryCharacterListItemController component = UnityEngine.Object.Instantiate<GameObject>(this.prefabCharacterItem).GetComponent<FactoryCharacterListItemController>();
            component.transform.SetParent(this.itemContainer, false);
            component.UpdateStatus(itGun);
            // The handler is attached after UpdateStatus, so a click always reports the gun shown
            // on that row.
            component.selectHandler = new FactoryCharacterListItemController.SelectHandler(this.OnClickItem);
            this.listItem.Add(component);
        }
    }

    public void OnClickItem(Gun gun)
    {
        // The result is stored before teardown so it is available once this object is hidden.
        FactoryCharacterListController.newData = gun;
        this.OnReturnClicked();
    }

    public void OnReturnClicked()
    {
        // Closing and choosing an item both destroy all spawned rows, so the next CreateList
        // starts from an empty container.
        foreach (FactoryCharacterListItemController factoryCharacterListItemController in this.listItem)
        {
            UnityEngine.Object.Destroy(factoryCharacterListItemController.gameObject);
        }
        this.listItem.Clear();
        this.listFilteredGun.Clear();
        base.gameObject.SetActive(false);
    }
}

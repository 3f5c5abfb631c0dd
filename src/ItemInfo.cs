/*
 * Plain data record for one item's numbers and text.
 */
using UnityEngine;

public class ItemInfo
{
    public int itemId, rank,sort;
    public string code,name,introduction;
    /// <summary>
    /// Fields stay zero or null until set.
    /// </summary>
    public ItemInfo(){

    }
}

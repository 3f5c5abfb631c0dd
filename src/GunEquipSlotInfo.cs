/*
 * Plain data holder for an equipment slot: slot number, category, and a list of equip types that
 * starts empty.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class GunEquipSlotInfo
{
    public int slotIdWithGun = 0;
    public EquipCategory equipCategory;
    public List<EquipType> listEquipType = new List<EquipType>();
    public GunEquipSlotInfo()
    { }
}

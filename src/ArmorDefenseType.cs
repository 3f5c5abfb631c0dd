/*
 * Armor defense modes, where NONE, none and Close are aliases of All_None, which is 0.
 */
using System;

[Serializable]
public enum ArmorDefenseType
{
    All_None,
    None_Defense,
    Armor_Defense,
    Armor_Defense_Crit,
    NONE = All_None,
    none = All_None,
    Close = All_None
}

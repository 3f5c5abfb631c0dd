/*
 * Pairs one Equip with one Gun; it holds data and no logic.
 */
using UnityEngine;
using GF.Battle;

public class Performance {
    public Equip equip;
    public Gun gun;
}

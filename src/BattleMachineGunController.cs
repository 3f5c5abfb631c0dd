/*
 * Declares a member controller subtype that inherits everything from BattleMemberController and
 * adds no members.
 */
using UnityEngine;
using GF.Battle;

public class BattleMachineGunController : BattleMemberController
{
}

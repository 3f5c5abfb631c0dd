/// <summary>
/// Callback a battle effect calls for each enumEffectEvent it raises (CSkillInstance.OnTrigger).
/// </summary>
public delegate void t_fnTriggerCallback(BRIRETO.Battle.gsEffect hitEffect, enumEffectEvent evt, System.Object data);

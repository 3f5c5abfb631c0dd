/// <summary>
/// Character voice line. The name is part of the cue and clip name (code + name + language), and
/// a skin's "voice" number is cast to this type, so the numbering is the one the skin data uses.
/// </summary>
public enum VoiceType
{
    _DIALOGUE1_,
    _DIALOGUE2_,
    _DIALOGUE3_,
    _GAIN_,
    _HELLO_,
    _FORMATION_,
    _FEED_,
    _BUILDOVER_,
    _GOATTACK_,
    _MEET_,
    _ATTACK_,
    _DEFENSE_,
    _BREAK_,
    _WIN_,
    _RETREAT_,
    _SKILL1_,
    _SKILL2_,
    _SKILL3_,
    _OPERATIONBEGIN_,
    _OPERATIONOVER_,
    _FIX_,
    _COMBINE_,
    _BLACKACTION_,
    _TITLECALL_,
    _MOOD1_,
    _MOOD2_,
    _APPRECIATE_,
    _AGREE_,
    _DIALOGUEWEDDING_,
    _SOULCONTRACT_,
    _HUAQI_
}

/// <summary>
/// Audio source targets, with All as the last member at 3.
/// </summary>
public enum AudioSourceType
{
    SoundSource,
    BGMSource,
    CharacterSource,
    All
}

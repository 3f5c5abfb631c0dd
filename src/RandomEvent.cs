/// <summary>
/// What a random-event spot gave or took, one per reply key of the move request.
/// </summary>
public enum RandomEvent
{
    item,
    core,
    mp,
    mre,
    ammo,
    part,
    coin1,
    coin2,
    coin3,
    gun,
    loseammo,
    losemre,
    runaway,
    enemy
}

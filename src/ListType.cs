/// <summary>
/// What a character list was opened for; it decides which guns are listed and what a click does.
/// </summary>
public enum ListType
{
    formation,
    store,
    combine,
    combineMain,
    feed,
    feedMain,
    fix,
    retire,
    research,
    simulator
}

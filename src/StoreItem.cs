/// <summary>
/// An item in the warehouse as the home screen's medal shows it: an entry of GameData.dictItem
/// converts to it and shares its item info.
/// </summary>
public class StoreItem
{
    private readonly Item item;

    public StoreItem(Item item)
    {
        this.item = item;
    }

    public static implicit operator StoreItem(Item item)
    {
        return item == null ? null : new StoreItem(item);
    }

    public ItemInfo info
    {
        get { return item.info; }
    }
}

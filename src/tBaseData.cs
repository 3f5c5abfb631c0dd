/// <summary>
/// One row of a static table. The id is the key tBaseDatas looks rows up by.
/// </summary>
public interface tBaseData
{
    long GetID();
}

using System;
using System.Collections.Generic;

/// <summary>
/// A static table: rows in load order, with a lookup by id. When two rows share an id, the first
/// one added is the one GetDataById returns, the same row a Find by id would return.
/// </summary>
public class tBaseDatas<T> where T : tBaseData
{
    private readonly List<T> listData = new List<T>();
    private readonly Dictionary<long, T> dictData = new Dictionary<long, T>();

    public int Count
    {
        get { return listData.Count; }
    }

    /// <summary>
    /// A missing row (a failed lookup passed on by the caller) is not added.
    /// </summary>
    public void Add(T data)
    {
        if (data == null)
        {
            return;
        }
        listData.Add(data);
        long id = data.GetID();
        if (!dictData.ContainsKey(id))
        {
            dictData.Add(id, data);
        }
    }

    /// <summary>
    /// Returns the default value (null for a class row) when no row has this id.
    /// </summary>
    public T GetDataById(long id)
    {
        T data;
        dictData.TryGetValue(id, out data);
        return data;
    }

    public T GetDataByIndex(int index)
    {
        return listData[index];
    }

    public T Find(Predicate<T> match)
    {
        return listData.Find(match);
    }
}

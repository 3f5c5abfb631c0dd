/*
 * Base label for list items that stores the bound data object. InitData covers first binding and
 * ActiveRefresh covers re-showing, and both are virtual for subclasses.
 */
using UnityEngine.UI;
using UnityEngine;

public class CommonListLabel : _tBaseUIElement<CommonListLabel> {
    public virtual void InitData<T>(T data)
    {
        this.data = data;
    }
    public virtual void ActiveRefresh<T>(T data)
    {
        this.data = data;
    }
    public object data;
    protected override void InitUIElements()
    {
    }
}

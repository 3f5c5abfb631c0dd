/*
 * A toggle-driven entry in a record list. Selecting it tints it red, copies its text and type into
 * BattleRunRecord's static fields, and refreshes that view; deselecting it turns it white again.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordItem:MonoBehaviour
{
    public RecordItemData.Type currentType;
    public Image image;
    Text textField;
    string item;
    public string showItem
    {
        set
        {
            item = value;
            // The Text is fetched lazily from the first child, so showItem can be set before
            // Awake, but that child must carry a Text.
            if (textField == null)
                textField = transform.GetChild(0).GetComponent<Text>();
            textField.text = item;
        }
        get
        {
            return item;
        }
    }

    public void Awake()
    {
        image = transform.GetComponent<Image>();
        transform.GetComponent<Toggle>().onValueChanged.AddListener(Select);
    }

    public void Select(bool check = false)
    {
        if (check)
        {
            image.color = Color.red;
            // The selection is stored before Refresh so the refreshed view reads the new item and
            // type.
            BattleRunRecord.currentitem = item;
            BattleRunRecord.currentType = currentType;
            BattleRunRecord.instance.Refresh();
        }
        else
        {
            image.color = Color.white;
        }
    }

}

public class RecordItemData {

    public enum Type
    {
        Area = 0,
        UID = 1,
        BattleRecord = 2,
    }
}

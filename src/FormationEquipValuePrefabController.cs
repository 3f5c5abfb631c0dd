/*
 * Sets the icon and value text of one property row.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormationEquipValuePrefabController : MonoBehaviour {

    public Image imageProperty;
    public Text textValue;

    public void Init(Sprite sprite,string text)
    {
        imageProperty.sprite = sprite;
        textValue.text = text;
    }

}

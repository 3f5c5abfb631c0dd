/*
 * Fills the Items child's CommonListController once, in Awake, with every furniture collection
 * class from GameData.
 */
using UnityEngine;
using System.Collections.Generic;


public class IllustratedBookFuListController: MonoBehaviour {
    public List<IllustratedBookFuCollectionItem> items=new List<IllustratedBookFuCollectionItem>();

    void Awake() {
        Transform t=transform.Find("Items");
        t.GetComponent<CommonListController>().InitData(GameData.listFurnitureClassInfo,string.Empty);
    }
    void Update() { }

}

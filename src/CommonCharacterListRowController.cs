/*
 * Keeps a row's labels; Start instantiates one label from prefabLabel and adds it to
 * listLabelInRow without parenting it anywhere.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 用于holder与label之间识别：每横排的管理，获取label
/// </summary>
public class CommonCharacterListRowController : MonoBehaviour
{
    public GameObject prefabLabel;
    public List<CommonCharacterListLabelControler> listLabelInRow = new List<CommonCharacterListLabelControler>();


    void Start()
    {
        CommonCharacterListLabelControler cclc = Instantiate(prefabLabel).GetComponent<CommonCharacterListLabelControler>();
        listLabelInRow.Add(cclc);
    }

}

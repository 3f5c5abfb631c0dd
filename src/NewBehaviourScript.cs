/*
 * Prints the name of the scene object found by the name "aaaa" on start.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour {

    void Start()
    {
        print(GameObject.Find("aaaa").name);
    }
}

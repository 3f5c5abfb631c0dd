/*
 * Component whose Destroy method only deactivates its GameObject.
 */
using UnityEngine;
using GF;
using GF.Battle;

public class FireController : MonoBehaviour {

    public void Destroy()
    {
        this.gameObject.SetActive(false);
    }
}

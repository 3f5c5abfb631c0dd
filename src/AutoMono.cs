/*
 * Toggles its GameObject active or inactive; Destroy removes only this component, not the
 * GameObject.
 */
using UnityEngine;



public class AutoMono : MonoBehaviour
{
    void Awake()
    {
    }

    void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Destroy()
    {
        GameObject.Destroy(this);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}

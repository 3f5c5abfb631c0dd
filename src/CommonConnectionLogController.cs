/*
 * Provides a connection-message overlay as a lazily created singleton: Instance instantiates the
 * "CanvasNetController" prefab on first access, and OnDestroy clears the static so the next access
 * builds a new one. Its first child is the visible panel, which SetText and ShowText activate and
 * Close hides.
 */
using UnityEngine;

public class CommonConnectionLogController : MonoBehaviour
{
    private static CommonConnectionLogController instance;

    public UnityEngine.UI.Text textConsole;

    public static CommonConnectionLogController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ((GameObject)GameObject.Instantiate(Resources.Load("CanvasNetController"))).GetComponent<CommonConnectionLogController>();
            }

            return instance;
        }
    }

    public void SetText(string message)
    {
        transform.GetChild(0).gameObject.SetActive(true); 
        this.GetComponent<Canvas>().worldCamera = Camera.main;
        // Replaces the previous text rather than appending, adding a leading newline.
        textConsole.text = '\n' + message;
    }

    public void ShowText(string text)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        textConsole.text = text;
    }

    public void Close()
    {
        transform.GetChild(0).gameObject.SetActive(false); 
    }

    void OnDestroy()
    {
        instance = null;
    }
}

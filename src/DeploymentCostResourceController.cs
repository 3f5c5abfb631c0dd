/*
 * Shows the given message, then destroys this object five seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeploymentCostResourceController : MonoBehaviour
{
    public Text text;

    public void Init(string message)
    {
        text.text = message;
        Destroy(gameObject, 5);
    }
}

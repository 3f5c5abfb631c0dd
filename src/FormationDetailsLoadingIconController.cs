using UnityEngine;

public class FormationDetailsLoadingIconController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.SetParent(CommonController.MainCanvas.transform, false);
        transform.localPosition = MyMonoBehaviour.pointerScreenPosition;
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = MyMonoBehaviour.pointerScreenPosition;
    }
}

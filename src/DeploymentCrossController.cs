/*
 * Drives a crosshair made of a vertical and a horizontal bar that slides onto whatever object
 * DeploymentController announces through CrossMoveEvent. Locate stores the target and restarts the
 * timer. Update then moves each bar from its stored start point toward the target's local
 * position. When the target is null, the bars move off to x 1100 and y -700 instead, after which
 * they are reset and their images disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeploymentCrossController : MonoBehaviour
{
    public float speed = 1;
    public Transform target;
    public Transform vertical;
    public Transform horizon;
    float startTime;
    bool isMoving;
    Vector3 currentVertical;
    Vector3 currentHorizon;
    Image[] arrImage;
    void Awake()
    {
        transform.localPosition = new Vector3(0, 0, -80);
        DeploymentController.CrossMoveEvent += Locate;
        SetDefault();
        arrImage = GetComponentsInChildren<Image>();
        // Starts hidden; Locate enables the images again.
        Hide();
    }

    void SetDefault()
    {
        vertical.position = new Vector3(-1100, 0);
        horizon.position = new Vector3(0, 700);
        currentVertical = new Vector3(-1100, 0);
        currentHorizon = new Vector3(0, 700);
    }

    void Update()
    {
        if (isMoving)
        {
            if (target == null)
            {
                // Lerp clamps its factor at 1, so at speed 1 the bars reach the end one second
                // after Locate and the exact equality check below succeeds.
                vertical.localPosition = new Vector3(Mathf.Lerp(currentVertical.x, 1100, (Time.time - startTime) * speed), vertical.localPosition.y);
                horizon.localPosition = new Vector3(horizon.localPosition.x, Mathf.Lerp(currentHorizon.y, -700, (Time.time - startTime) * speed));
                if (vertical.localPosition.x == 1100 && horizon.localPosition.y == -700)
                {
                    SetDefault();
                    isMoving = false;
                    Hide();
                }
            }
            else
            {
                vertical.localPosition = new Vector3(Mathf.Lerp(currentVertical.x, target.localPosition.x, (Time.time - startTime) * speed), target.localPosition.y);
                horizon.localPosition = new Vector3(target.localPosition.x, Mathf.Lerp(currentHorizon.y, target.localPosition.y, (Time.time - startTime) * speed));
                if (vertical.localPosition.x == target.localPosition.x && horizon.localPosition.y == target.localPosition.y)
                {
                    // Arrival points become the start of the next move; they change only here and
                    // in SetDefault.
                    currentHorizon = horizon.localPosition;
                    currentVertical = vertical.localPosition;
                    isMoving = false;
                }
            }
        }
    }

    void Locate(GameObject obj)
    {
        if (target == null && obj == null)//当想要十字架消失 但是实际上已经消失了时 
            return;

        Show();
        target = obj == null ? null : obj.transform;
        startTime = Time.time;
        isMoving = true;
    }

    void Hide()
    {
        foreach (var arr in arrImage)
            arr.enabled = false;
    }

    void Show()
    {
        foreach (var arr in arrImage)
            arr.enabled = true;
    }
}

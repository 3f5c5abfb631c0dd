/*
 * Draws the link between two deployment spots as a row of dash images laid along a cubic Bezier
 * curve. Init stores the two end points and their control points, then CaculatePath finds the
 * curve parameter for each dash and DrawPath places the images. Dash images are kept in two queues
 * and reused, so redrawing does not create new objects when enough old ones exist. The sprite
 * shows a one-way arrow when the route lists of the spots link them in only one direction.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class DeploymentPathController : MonoBehaviour
{
    public DeploymentSpotController spot0;
    public DeploymentSpotController spot1;

    public static float LineWidth = 0.2f;
    /// <summary>
    /// Distance along the curve between the starts of two dashes.
    /// </summary>
    public static float LineLength = 80;

    /// <summary>
    /// uselines holds idle images that can be reused; collectlines holds the images placed by the
    /// last DrawPath.
    /// </summary>
    private Queue<Image> uselines = new Queue<Image>();
    private Queue<Image> collectlines = new Queue<Image>();

    private RectTransform control0;
    private RectTransform control1;

    public Vector3 spot0pos;
    public Vector3 spot1pos;
    public Vector3 controlpos0;
    public Vector3 controlpos1;

    public float curveLength;
    public int currentLineNumber;

    /// <summary>
    /// Maps a dash index to the curve parameter t at which that dash starts.
    /// </summary>
    public Dictionary<int, float> rate = new Dictionary<int, float>();

    void Awake()
    {

    }
    void Start()
    {

    }
    void Update()
    {

    }
    public void Init(Vector3 spot0pos, Vector3 spot1pos, Vector3 controlpos0, Vector3 controlpos1)
    {
        this.spot0pos = spot0pos;
        this.spot1pos = spot1pos;
        this.controlpos0 = controlpos0;
        this.controlpos1 = controlpos1;

        CaculatePath();
        DrawPath();
    }
    public void CaculatePath()
    {
        rate.Clear();
        int j = 0;
        // Walks the curve in 100 straight steps, adding up their lengths. The first time the
        // running length reaches a multiple of LineLength, that step's t is stored, e.g. if 80 is
        // first passed at i = 31 then rate[1] = 0.31. rate[0] is always 0.
        for (int i = 0; i < 100; i++)
        {
            Vector2 current = GetBezierPoint(spot0pos, controlpos0, spot1pos, controlpos1, (float)i / 100);
            Vector2 next = GetBezierPoint(spot0pos, controlpos0, spot1pos, controlpos1, (float)(i + 1) / 100);
            curveLength += Vector2.Distance(current, next);
            if (curveLength >= LineLength * j)
            {
                if (!rate.ContainsKey(j))
                    rate.Add(j, (float)i / 100);
                j++;
            }
        }
        // Only whole dashes are drawn, e.g. a length of 250 gives 3 dashes.
        currentLineNumber = (int)(curveLength / LineLength);
    }

    public void DrawPath()
    {
        // All images from the last draw go back to the pool before the new dashes are placed.
        while (collectlines.Count > 0)
            uselines.Enqueue(collectlines.Dequeue());

        for (int i = 0; i < currentLineNumber; i++)
        {
            Vector2 prepos = GetBezierPoint(spot0pos, controlpos0, spot1pos, controlpos1, rate[i]);
            // The tangent is taken from the step from t to t + 0.01; rate values are at most 0.99,
            // so t stays within 0 to 1.
            Vector2 nextpos = GetBezierPoint(spot0pos, controlpos0, spot1pos, controlpos1, rate[i] + 0.01f);
            Vector2 dif = nextpos - prepos;
            Image line;
            //如果使用线池不为空，那么使用线池里面的线
            if (uselines.Count > 0)
            {
                line = uselines.Dequeue();

                line.transform.localPosition = GetBezierPoint(spot0pos, controlpos0, spot1pos, controlpos1, rate[i]);

                line.transform.rotation = Quaternion.FromToRotation(Vector3.right, new Vector3(dif.x, dif.y, 0));
            }
            else
            {
                line = new GameObject("Line").AddComponent<Image>();

                // spot1 is missing from spot0's routes, so the one-way sprite is turned with
                // Vector3.left and points the other way from the next branch.
                if (!spot0.spotInfo.listRouteSpotInfo.Contains(spot1.spotInfo))
                {
                    line.type = Image.Type.Simple;
                    line.sprite = DeploymentBackgroundController.instance.onelinetex;
                    line.transform.rotation = Quaternion.FromToRotation(Vector3.left, new Vector3(dif.x, dif.y, 0));
                    line.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 48);
                }
                else if (!spot1.spotInfo.listRouteSpotInfo.Contains(spot0.spotInfo))
                {
                    line.type = Image.Type.Simple;
                    line.sprite = DeploymentBackgroundController.instance.onelinetex;
                    line.transform.rotation = Quaternion.FromToRotation(Vector3.right, new Vector3(dif.x, dif.y, 0));
                    line.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 48);
                }
                else
                {
                    line.type = Image.Type.Simple;
                    line.sprite = DeploymentBackgroundController.instance.linetex;
                    line.transform.rotation = Quaternion.FromToRotation(Vector3.right, new Vector3(dif.x, dif.y, 0));
                    line.GetComponent<RectTransform>().sizeDelta = new Vector2(70, 45);
                }
                // On night maps new dashes use the spot material.
                if(GameData.currentSelectedMissionInfo.specialType==MapSpecialType.Night)
                {
                    line.material = DeploymentBackgroundController.instance.spotMaterial;
                }

                line.type = Image.Type.Simple;
                line.raycastTarget = false;

                line.transform.SetParent(transform);
                line.transform.localScale = Vector3.one;
                line.transform.localPosition = GetBezierPoint(spot0pos, controlpos0, spot1pos, controlpos1, rate[i]);

            }
            line.gameObject.SetActive(true);
            collectlines.Enqueue(line);
        }

        // Pooled images that no dash needed are hidden, not destroyed, so later draws can reuse
        // them.
        while (uselines.Count > 0)
        {
            var p = uselines.Dequeue();
            p.gameObject.SetActive(false);
        }
    }

    public Vector2 GetPathPos(float t)
    {
        return GetBezierPoint(spot0pos, controlpos0, spot1pos, controlpos1, t);
    }
    public Vector2 GetConvertPathPos(float t)
    {
        // The end points and controls are swapped, so this traces the same curve from spot1 to
        // spot0; GetConvertPathPos(t) equals GetPathPos(1 - t).
        return GetBezierPoint(spot1pos, controlpos1, spot0pos, controlpos0, t);
    }

    /// <summary>
    /// Evaluates the cubic Bezier with points anchor1, control1, control2, anchor2 in polynomial
    /// form c·t³ + b·t² + a·t + anchor1. At t = 0 the result is anchor1, and at t = 1 the terms a +
    /// b + c add up to anchor2 - anchor1, so the result is anchor2.
    /// </summary>
    public Vector2 GetBezierPoint(Vector2 anchor1, Vector2 control1, Vector2 anchor2, Vector2 control2, float t)
    {
        float x_a = 3 * (control1.x - anchor1.x);
        float x_b = 3 * (control2.x - control1.x) - x_a;
        float x_c = anchor2.x - anchor1.x - x_a - x_b;

        float y_a = 3 * (control1.y - anchor1.y);
        float y_b = 3 * (control2.y - control1.y) - y_a;
        float y_c = anchor2.y - anchor1.y - y_a - y_b;

        float t_2 = t * t;
        float t_3 = t_2 * t;
        var x = x_c * t_3 + x_b * t_2 + x_a * t + anchor1.x;
        var y = y_c * t_3 + y_b * t_2 + y_a * t + anchor1.y;
        return new Vector2(x, y);
    }
}

/*
 * Draws one editable route between two map spots as a cubic Bezier curve and tiles it with
 * clickable path images that show whether travel runs one way or both. Init wires both spots and
 * both control handles to their PointDrag components. DrawLine samples the curve into the
 * LineRenderers, measures its length and fills rate with the curve parameter for each tile, and
 * DrawPath places pooled images at those parameters. ChangeDirection edits the spots' route lists
 * and then redraws, and DrawLine must run before DrawPath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class CurveController : MonoBehaviour
{
    public enum Direction
    {
        bothway,    //双向
        forward,    //正向
        reverse    //反向
    }

    /// <summary>
    /// DrawPath overwrites this from the spots' route lists whenever it draws at least one tile, so
    /// it mirrors the data rather than driving it.
    /// </summary>
    public Direction currentDirection = Direction.bothway;//路线方向默认为两边都有

    public LineRenderer BezierRenderer;
    public LineRenderer Ctrol_Line0;
    public LineRenderer Ctrol_Line1;

    public SpotEdit spotEdit0;
    public SpotEdit spotEdit1;

    public Transform Point0;
    public Transform Ctrol_Point0;
    public Transform Point1;
    public Transform Ctrol_Point1;
    public Sprite lineTex;
    public Sprite OneDirLineTex;

    /// <summary>
    /// Static, so shared by every curve; LineLength is the tile spacing, compared against the curve
    /// length divided by MapBackgroundEdit.scale.
    /// </summary>
    public static float LineWidth = 0.2f;
    public static float LineLength = 0.8f;
    public float curveLength;//总长度
    public int currentLineNumber;//总段数 LineLength分离长度
    /// <summary>
    /// 线段的分割
    /// </summary>
    int xianduan = 100;
    /// <summary>
    /// 曲线开关
    /// </summary>
    bool isCurveOld = true;
    /// <summary>
    /// Compared with isCurveOld in DrawLine. Both start true, matching the 100 vertices set in
    /// Awake, so the first draw does not resize the renderer.
    /// </summary>
    public bool isCurve = true;

    /// <summary>
    /// uselines holds the free tiles and collectlines the ones currently shown. DrawPath first
    /// returns every shown tile to uselines, reuses them before creating new ones, and hides any
    /// that are left over.
    /// </summary>
    private Queue<Image> uselines = new Queue<Image>();
    private Queue<Image> collectlines = new Queue<Image>();

    /// <summary>
    /// Maps a tile index to the Bezier parameter t where that tile sits; DrawLine rebuilds it only
    /// while the curve is on.
    /// </summary>
    public Dictionary<int, float> rate = new Dictionary<int, float>();

    public void Awake()
    {
        Ctrol_Line0.SetVertexCount(2);
        Ctrol_Line1.SetVertexCount(2);
        BezierRenderer.SetVertexCount(100);
    }

    /// <summary>
    /// Control point positions are set as local positions. Each spot's first child and each control
    /// handle gets this curve added to its PointDrag list, with spotUse set to its own end and
    /// spotOpposite to the other end; only the handles are flagged controllerPoint.
    /// </summary>
    public void Init(Transform spot0, Transform spot1, Vector3 ctrolpoint0, Vector3 ctrolpoint1)
    {
        Point0 = spot0;
        Point1 = spot1;
        spotEdit0 = spot0.GetComponent<SpotEdit>();
        spotEdit1 = spot1.GetComponent<SpotEdit>();

        Point0.GetChild(0).GetComponent<PointDrag>().curveControllers.Add(this);
        Point0.GetChild(0).GetComponent<PointDrag>().spotUse = spotEdit0;
        Point0.GetChild(0).GetComponent<PointDrag>().spotOpposite = spotEdit1;

        Point1.GetChild(0).GetComponent<PointDrag>().curveControllers.Add(this);
        Point1.GetChild(0).GetComponent<PointDrag>().spotUse = spotEdit1;
        Point1.GetChild(0).GetComponent<PointDrag>().spotOpposite = spotEdit0;

        Ctrol_Point0.GetComponent<PointDrag>().curveControllers.Add(this);
        Ctrol_Point0.GetComponent<PointDrag>().controllerPoint = true;
        Ctrol_Point0.GetComponent<PointDrag>().spotUse = spotEdit0;
        Ctrol_Point0.GetComponent<PointDrag>().spotOpposite = spotEdit1;

        Ctrol_Point1.GetComponent<PointDrag>().curveControllers.Add(this);
        Ctrol_Point1.GetComponent<PointDrag>().controllerPoint = true;
        Ctrol_Point1.GetComponent<PointDrag>().spotUse = spotEdit1;
        Ctrol_Point1.GetComponent<PointDrag>().spotOpposite = spotEdit0;

        Ctrol_Point0.localPosition = ctrolpoint0;
        Ctrol_Point1.localPosition = ctrolpoint1;
    }

    public void Start()
    {
        // DrawLine must fill rate and currentLineNumber before DrawPath reads them, and
        // HighLight(false) hides the curve and handle lines until the route is highlighted.
        DrawLine();
        HighLight(false);
        DrawPath();
    }

    void Update()
    {
        
    }

    //方向切换的时候重新画线 切换的时候关闭渲染 释放重新渲染
    public void DrawPath()
    {
        while (collectlines.Count > 0)
        {
            uselines.Enqueue(collectlines.Dequeue());
        }

        float distance = Vector2.Distance(Point0.position, Point1.position);
        for (int i = 0; i < currentLineNumber; i++)
        {
            // p2 is sampled 0.01 further along the curve, so v approximates the tangent at the
            // tile and sets the tile's rotation.
            Vector2 p1 = GetBezierPoint(Point0.position, Ctrol_Point0.position, Point1.position, Ctrol_Point1.position, rate[i]);
            Vector2 p2 = GetBezierPoint(Point0.position, Ctrol_Point0.position, Point1.position, Ctrol_Point1.position, rate[i]+0.01f);
            Vector2 v = p2 - p1;

            Image image;
            if (uselines.Count >0)
            {
                //图片对象
                image = uselines.Dequeue();
                image.gameObject.GetComponent<PathController>().curveController = this;
                image.transform.position = GetBezierPoint(Point0.position, Ctrol_Point0.position, Point1.position, Ctrol_Point1.position, rate[i]);

                //默认为双向
                //设置成反向
                if (!spotEdit0.spotInfo.listRouteSpotInfo.Contains(spotEdit1.spotInfo))
                {
                    currentDirection = Direction.reverse;
                    image.sprite = OneDirLineTex;
                    image.type = Image.Type.Simple;
                    image.transform.rotation = Quaternion.FromToRotation(Vector3.left, new Vector3(v.x, v.y, 0));
                }
                //设置成正向
                else if (!spotEdit1.spotInfo.listRouteSpotInfo.Contains(spotEdit0.spotInfo))
                {
                    currentDirection = Direction.forward;
                    image.sprite = OneDirLineTex;
                    image.type = Image.Type.Simple;
                    image.transform.rotation = Quaternion.FromToRotation(Vector3.right, new Vector3(v.x, v.y, 0));
                }
                //设置成双向
                else
                {
                    currentDirection = Direction.bothway;
                    image.sprite = lineTex;
                    image.type =Image.Type.Sliced;
                    image.transform.rotation = Quaternion.FromToRotation(Vector3.right, new Vector3(v.x, v.y, 0));
                }
            }
            else
            {
                // New tiles get a PathController pointing back at this curve and a Button so they
                // can be clicked. They are sized 60 by 45 and parented under the child named
                // Paths, where reused tiles already sit.
                image = new GameObject().AddComponent<Image>();
                image.gameObject.AddComponent<PathController>().curveController = this;
                image.gameObject.AddComponent<Button>();
                image.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 45);
                //默认为双向
                //设置成反向
                if (!spotEdit0.spotInfo.listRouteSpotInfo.Contains(spotEdit1.spotInfo))
                {
                    currentDirection = Direction.reverse;
                    image.sprite = OneDirLineTex;
                    image.type = Image.Type.Simple;
                    image.transform.rotation = Quaternion.FromToRotation(Vector3.left, new Vector3(v.x, v.y, 0));
                }
                //设置成正向
                else if (!spotEdit1.spotInfo.listRouteSpotInfo.Contains(spotEdit0.spotInfo))
                {
                    currentDirection = Direction.forward;
                    image.sprite = OneDirLineTex;
                    image.type = Image.Type.Simple;
                    image.transform.rotation = Quaternion.FromToRotation(Vector3.right, new Vector3(v.x, v.y, 0));
                }
                //设置成双向
                else
                {
                    currentDirection = Direction.bothway;
                    image.sprite = lineTex;
                    image.type = Image.Type.Sliced;
                    image.transform.rotation = Quaternion.FromToRotation(Vector3.right, new Vector3(v.x, v.y, 0));
                }
                image.transform.SetParent(this.transform.Find("Paths"));
                image.transform.localScale = Vector3.one;
                image.transform.position = GetBezierPoint(Point0.position, Ctrol_Point0.position, Point1.position, Ctrol_Point1.position, rate[i]);
            }

            image.gameObject.SetActive(true);
            collectlines.Enqueue(image);
        }

        // Tiles that are not needed this time, such as after the curve gets shorter, are hidden
        // but kept in the pool for later redraws.
        while (uselines.Count > 0)
        {
            Image image = uselines.Dequeue();
            image.gameObject.SetActive(false);
        }
    }

    //根据方向切换线路相关数据
    public void ChangeDirection(int order)
    {
        // 0 maps to bothway, 1 to forward and 2 to reverse; any other value matches no case and
        // only triggers a redraw.
        currentDirection = (Direction)order;
        switch (currentDirection)
        {
            //两边通行
            case Direction.bothway:
                // Every edit is guarded by Contains, so these branches never add a duplicate entry
                // and never try to remove an absent one.
                if (!spotEdit0.spotInfo.listRouteSpotInfo.Contains(spotEdit1.spotInfo))
                {
                    spotEdit0.spotInfo.listRouteSpotInfo.Add(spotEdit1.spotInfo);
                }
                if (!spotEdit1.spotInfo.listRouteSpotInfo.Contains(spotEdit0.spotInfo))
                {
                    spotEdit1.spotInfo.listRouteSpotInfo.Add(spotEdit0.spotInfo);
                }
                break;
            //正向通行
            case Direction.forward:
                // Forward keeps spot1 in spot0's list and removes spot0 from spot1's list; reverse
                // does the mirror image, and DrawPath reads this state back.
                if (!spotEdit0.spotInfo.listRouteSpotInfo.Contains(spotEdit1.spotInfo))
                {
                    spotEdit0.spotInfo.listRouteSpotInfo.Add(spotEdit1.spotInfo);
                }
                if (spotEdit1.spotInfo.listRouteSpotInfo.Contains(spotEdit0.spotInfo))
                {
                    spotEdit1.spotInfo.listRouteSpotInfo.Remove(spotEdit0.spotInfo);
                }
                break;
            //反向通行
            case Direction.reverse:
                if (spotEdit0.spotInfo.listRouteSpotInfo.Contains(spotEdit1.spotInfo))
                {
                    spotEdit0.spotInfo.listRouteSpotInfo.Remove(spotEdit1.spotInfo);
                }
                if (!spotEdit1.spotInfo.listRouteSpotInfo.Contains(spotEdit0.spotInfo))
                {
                    spotEdit1.spotInfo.listRouteSpotInfo.Add(spotEdit0.spotInfo);
                }
                break;
        }
        DrawPath();
    }
    //高亮控制
    public void HighLight(bool highLight)
    {
        // Hiding only calls SetActive. Showing also resets all three widths to 0.2 and copies the
        // curve's colour at full alpha onto both handle lines.
        BezierRenderer.gameObject.SetActive(highLight);
        Ctrol_Line0.gameObject.SetActive(highLight);
        Ctrol_Line1.gameObject.SetActive(highLight);

        if (highLight)
        {
            BezierRenderer.SetWidth(0.2f, 0.2f);
            Ctrol_Line0.SetWidth(0.2f, 0.2f);
            Ctrol_Line1.SetWidth(0.2f, 0.2f);

            Color temp = BezierRenderer.material.color;
            BezierRenderer.material.color = new Color(temp.r, temp.g, temp.b, 1);
            temp = BezierRenderer.material.color;
            Ctrol_Line0.material.color = new Color(temp.r, temp.g, temp.b, 1);
            temp = BezierRenderer.material.color;
            Ctrol_Line1.material.color = new Color(temp.r, temp.g, temp.b, 1);
        }
    }

    //线的重绘
    public void DrawLine()
    {
        //开关改变 重新绘制 减少计算
        if (isCurve != isCurveOld)
        {
            // Runs only when isCurve has changed since the last draw, and resizes the renderer to
            // 100 or 2 vertices.
            isCurveOld = isCurve;
            CallBack_ChangeLineState(isCurve);
        }

        if (isCurve)
        {
            Ctrol_Line0.SetPosition(0, Point0.position);
            Ctrol_Line0.SetPosition(1, Ctrol_Point0.position);
            Ctrol_Line1.SetPosition(0, Point1.position);
            Ctrol_Line1.SetPosition(1, Ctrol_Point1.position);

            curveLength = 0;

            rate.Clear();

            int j = 0;
            // Vertex i is sampled at t = i/100, and the chord to t = (i+1)/100 is added each pass,
            // so curveLength is the polyline length from t = 0 to 1.
            for (int i = 0; i < xianduan; ++i)
            {
                Vector3 vector = GetBezierPoint(Point0.position, Ctrol_Point0.position, Point1.position, Ctrol_Point1.position, (float)i / xianduan);
                BezierRenderer.SetPosition(i, vector);

                Vector3 vector2 = GetBezierPoint(Point0.position, Ctrol_Point0.position, Point1.position, Ctrol_Point1.position, (float)(i + 1) / xianduan);
                curveLength += Vector3.Distance(vector, vector2);

                // Adds a tile entry each time the scaled length passes another multiple of
                // LineLength, storing t five samples ahead. For example, with scale 1, LineLength
                // 0.8 and a straight curve of length 3 (0.03 per step): j=0 at i=0 gives 0.05, j=1
                // first fits at i=26 (0.81) giving 0.31, and j=2 at i=53 gives 0.58.
                while (curveLength / MapBackgroundEdit.scale >= LineLength * j && !rate.ContainsKey(j))
                {
                    rate.Add(j, (i+5) / 100f);
                    j++;
                }
            }

            // In the example, (int)(3 / 1 / 0.8) = 3, so DrawPath reads rate[0] to rate[2].
            currentLineNumber = (int)(curveLength / MapBackgroundEdit.scale / LineLength);
        }
        else
        {
            // Straight mode only moves the two end vertices; rate and currentLineNumber keep the
            // values from the last curved pass.
            BezierRenderer.SetPosition(0, Point0.position);
            BezierRenderer.SetPosition(1, Point1.position);
        }
    }

    public void CallBack_ChangeLineState(bool _isOn)
    {
        isCurve = _isOn;
        xianduan = isCurve ? 100 : 2;
        BezierRenderer.SetVertexCount(xianduan);
    }

    //计算贝塞尔曲线上的点
    public Vector2 GetBezierPoint(Vector2 anchor1, Vector2 control1, Vector2 anchor2, Vector2 control2, float t)
    {
        // This is the cubic Bezier with P0 = anchor1, P1 = control1, P2 = control2 and P3 =
        // anchor2, expanded into powers of t, so t = 0 gives anchor1 and t = 1 gives anchor2. The
        // Vector2 parameters drop z.
        float ax = 3 * (control1.x - anchor1.x);
        float bx = 3 * (control2.x - control1.x) - ax;
        float cx = anchor2.x - anchor1.x - ax - bx;

        float ay = 3 * (control1.y - anchor1.y);
        float by = 3 * (control2.y - control1.y) - ay;
        float cy = anchor2.y - anchor1.y - ay - by;

        float t2 = t * t;
        float t3 = t2 * t;

        return new Vector2(cx * t3 + bx * t2 + ax * t + anchor1.x, cy * t3 + by * t2 + ay * t + anchor1.y);
    }
}

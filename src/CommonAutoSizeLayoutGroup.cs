/*
 * Lays out child cells left to right and wraps to a new row when the next cell would pass the
 * panel's width, then stretches the panel's height to fit every row. Awake records the panel size
 * from sizeDelta. Refresh resets the running offsets and passes each child to AddCellAndRefresh,
 * which places it from the width and height stored on its CommonAutoSizeLayoutGroupCell. Refresh
 * also scrolls a parent ScrollRect back to the top. AddCell only reparents a cell and leaves
 * positioning to a later Refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 通用横向排列自动换列布局
/// 由于UI的验证在第一帧之后，所以这里在第一帧之后才能计算实际排列后坐标，应该避免手动对子级UI进行坐标设置
/// </summary>
#pragma warning disable 108,114
public class CommonAutoSizeLayoutGroup : MonoBehaviour {

    /// <summary>
    /// Taken once in Awake; Refresh keeps this width and only changes the panel height.
    /// </summary>
    float PanelWidth;
    float PanelHeight;
    Vector3 AwakePosition;
    public float widthSpace;
    public float heightSpace;
    /// <summary>
    /// widthCount is the x offset of the next cell from the left edge; heightCount is the y offset
    /// of the current row's top, zero or negative.
    /// </summary>
    float widthCount;
    float heightCount;
    float lastCellHeight;
    List<Transform> allChild = new List<Transform>();

    public void AddCell(Transform cellTran)
    {
        cellTran.SetParent(transform);
        cellTran.localScale = Vector3.one;
    }
    public void AddCellAndRefresh(Transform cellTran)
    {
        CommonAutoSizeLayoutGroupCell cell = cellTran.GetComponent<CommonAutoSizeLayoutGroupCell>();
        // Children without a cell component are skipped: they are neither positioned nor counted.
        if (cell == null)
        {
            return;
        }
        cellTran.SetParent(transform);
        cellTran.localScale = Vector3.one;
        allChild.Add(cellTran);
        // The row does not wrap when it is empty, so a cell wider than the panel sits alone on its
        // own row.
        if (widthCount + cell.width > PanelWidth && widthCount!=0)
        {
            ReturnLine();
        }
        // Converts the top-left offsets to a cell centre measured from the panel centre. For a
        // 400x300 panel, a first cell of 100x50 lands at (-150, 125).
        cellTran.localPosition = new Vector3(widthCount - PanelWidth/2f + cell.width/2, heightCount+PanelHeight/2f - cell.height/2, 0);
        widthCount += cell.width + widthSpace;
        lastCellHeight = cell.height;
        cellTran.gameObject.SetActive(true);
    }
    void ReturnLine()
    {
        widthCount = 0;
        // The row height comes from the last cell placed on the row, not the tallest one.
        heightCount -= lastCellHeight;
        heightCount -= heightSpace;
    }
    void Awake()
    {
            PanelWidth = GetComponent<RectTransform>().sizeDelta.x;
            PanelHeight = GetComponent<RectTransform>().sizeDelta.y;
        AwakePosition = transform.localPosition;
    }
	// Use this for initialization
	void Start () {
	}
	
	public void Refresh () {
        allChild.Clear();
        widthCount = 0;
        heightCount = 0;
        lastCellHeight = 0;
        for (int i = 0, max = transform.childCount; i < max; i++)
        {
            AddCellAndRefresh(transform.GetChild(i));
        }
        // Total height is the depth of the last row plus its height, but never less than the
        // panel's height. For example, two rows of 50 with 10 spacing need 110, so a 300-high
        // panel stays 300.
        float temp = -heightCount + lastCellHeight > PanelHeight ? -heightCount + lastCellHeight : PanelHeight;
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(PanelWidth, temp);
        if (transform.parent != null && transform.parent.GetComponent<ScrollRect>() != null)
        {
            transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        }
	}
}

/*
 * Stores a cell's layout size for CommonAutoSizeLayoutGroup; with fullSize set, Awake copies it
 * from the RectTransform.
 */
using UnityEngine;
/// <summary>
/// 自动排列布局的子元素
/// </summary>
public class CommonAutoSizeLayoutGroupCell : MonoBehaviour {
    public float width, height;
    public bool fullSize = false;
    void Awake()
    {
        if (fullSize)
        {
            width = GetComponent<RectTransform>().sizeDelta.x;
            height = GetComponent<RectTransform>().sizeDelta.y;
        }
    }
}

/*
 * Binds a list of data items to holder child objects under this transform. Existing holders are
 * reused, new RectTransform holders are created when there are too few, and extra ones are hidden.
 * Each holder gets its visible label itself: from the controller's labelUse pool, from a prefab
 * loaded from labelPath (Path mode), or from a template child (Child mode). Extra holders in Path
 * mode return their labels to that pool. Child mode reads the first child's first child as the
 * template, so that layout must exist before InitData runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonListController : MonoBehaviour {

    public enum itemType
    {
        Child,
        Path,
    }

    public string labelPath;
    public GameObject childPrefab;
    private Queue<CommonListHolder> useholders = new Queue<CommonListHolder>();

    public Queue<Transform> labelUse = new Queue<Transform>();

    public itemType currentItemType = itemType.Path;

    public void InitData<T>(List<T> listDatas, string labelPath = "")
    {
        // A null list hides the whole list object and leaves the holders untouched. An empty list
        // instead reaches the final loop, which hides every existing holder.
        if (listDatas == null)
        {
            gameObject.SetActive(false);
            return;
        }
        // An empty argument keeps the labelPath already set in the Inspector or by an earlier
        // call.
        if (labelPath != string.Empty)
        {
            this.labelPath = labelPath;
        }

        // In Child mode the first child becomes a holder if it is not one already. Its own first
        // child is the default template, so both must exist or GetChild throws.
        if (currentItemType == itemType.Child)
        {
            if (transform.GetChild(0).GetComponent<CommonListHolder>() == null)
            {
                transform.GetChild(0).gameObject.AddComponent<CommonListHolder>();
            }
            if (childPrefab == null)
            {
                childPrefab = transform.GetChild(0).GetChild(0).gameObject;
            }
            childPrefab.gameObject.SetActive(true);
        }
        
        // Holders are queued in sibling order, so data item i reuses the i-th holder. Pooled label
        // objects parked directly under the controller are hidden here.
        for (int i = 0; i < transform.childCount; i++)
        {
            CommonListHolder holder = transform.GetChild(i).GetComponent<CommonListHolder>();
            if (holder != null)
            {
                useholders.Enqueue(holder);
            }
            if (transform.GetChild(i).GetComponent<CommonListLabel>() != null)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < listDatas.Count; i++)
        {
            CommonListHolder currentHolder;
            if (useholders.Count > 0)
            {
                currentHolder = useholders.Dequeue();
                currentHolder.InitData<T>(this, listDatas[i]);
            }
            else
            {
                // A new holder is created only when the queue runs out. SetSiblingIndex(i) keeps
                // holders in data order. Example: with 3 holders and 5 items, new holders are
                // created at indices 3 and 4.
                currentHolder = new GameObject("Holder").AddComponent<RectTransform>().gameObject.AddComponent<CommonListHolder>();
                currentHolder.transform.SetParent(transform,false);
                currentHolder.transform.SetSiblingIndex(i);
                currentHolder.InitData<T>(this, listDatas[i]);
            }
            currentHolder.gameObject.SetActive(true);
        }
        // Holders beyond the data count are hidden and lose their label reference; in Path mode the
        // label object is parked under the controller and returned to the label pool.
        while(useholders.Count > 0)
        {
            CommonListHolder holder = useholders.Dequeue();
            if (currentItemType == itemType.Path && holder.currentLabel != null)
            {
                Transform label = holder.currentLabel.transform;
                label.SetParent(transform, false);
                label.gameObject.SetActive(false);
                labelUse.Enqueue(label);
            }
            holder.currentLabel = null;
            holder.gameObject.SetActive(false);
        }
    }
}

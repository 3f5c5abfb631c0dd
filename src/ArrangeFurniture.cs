/*
 * Wraps one furniture list row: Init caches the Text on the row itself and the Text on its
 * txUseArea child, SetData writes a name and a comfort value into them, and Clear destroys the row
 * and drops all three references.
 */
using UnityEngine;
using UnityEngine.UI;

class ArrangeFurniture
{ 
    GameObject mRoot = null;

    Text mTxName = null;
    Text mTxComfort = null;

    public ArrangeFurniture()
    {

    }

    public void Init(GameObject root)
    {
        mRoot = root;
        if (mRoot == null)
            return;
        mTxName = root.gameObject.GetComponent<Text>();
        mTxComfort = root.transform.FindChild("txUseArea").GetComponent<Text>();
    }

    public void SetData(string name, int comfort)
    {
        if (mTxName != null)
        {
            mTxName.text = name;
        }

        if (mTxComfort != null)
        {
            // Example: comfort 5 shows "+5"; a negative value such as -2 shows "+-2".
            mTxComfort.text = "+" + comfort.ToString();
        }
    }

    public void Clear()
    {
        if (mRoot != null)
        {
            Utility.Destroy(mRoot);
            mRoot = null;
        }

        mTxComfort = null;
        mTxName = null;
    }
}

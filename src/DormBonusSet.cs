/*
 * Drives one set-bonus row. Init stores the row root and a check-image prefab. SetData writes the
 * series name and grows a pool of check images under imgBonusBg to match the series' last reach
 * key. The first typeNum images get a rank-dependent filled sprite and the rest get the empty
 * sprite.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

class DormBonusSet
{
    GameObject mRoot = null;

    Text mTxName = null;

    GameObject mCheckPrefab = null;
    List<Image> mImgSetChecks = new List<Image>();

    public DormBonusSet()
    {

    }

    public void Init(GameObject root, GameObject prefab)
    {
        mRoot = root;
        if (mRoot == null)
            return;

        mCheckPrefab = prefab;
        mTxName = root.gameObject.GetComponent<Text>();
    }

    void _EnlargeImage(int num)
    {
        Transform bonusRoot = mRoot.transform.FindChild("imgBonusBg");
        // Only the missing images are instantiated, and existing ones are reused; surplus images
        // are hidden by the next loop, not destroyed. Each new image sits 30 units right of the
        // one before it, so index 2 lands at x = 62.
        for (int i = mImgSetChecks.Count; i < num; i++)
        {
            GameObject bouns = GameObject.Instantiate(mCheckPrefab);
            bouns.transform.SetParent(bonusRoot);

            RectTransform trans = bouns.GetComponent<RectTransform>();

            trans.localPosition = new Vector3(2.0f + i * 30, 1.0f, 0);
            trans.localScale = Vector3.one;
            trans.localRotation = Quaternion.identity;
            mImgSetChecks.Add(trans.GetComponent<Image>());
        }

        for (int i = 0; i < mImgSetChecks.Count; i++)
        {
            mImgSetChecks[i].gameObject.SetActive(i < num);
        }
    }

    public void ShowBonus(bool show)
    {
        mRoot.gameObject.SetActive(show);
    }

    Sprite _GetRankSp(Sprite[] spRank, int rank, bool bFill)
    {
        if (bFill)
        {
            // The filled sprite index is rank - 2 clamped to 1..3, so rank 4 picks index 2 and
            // rank 3 or below picks index 1; index 0 is the unfilled sprite.
            return spRank[Mathf.Clamp(rank - 2, 1, 3)];
        }

        return spRank[0];
    }

    public void SetData(DormUIController.classInfo currentInfo, Sprite[] spRank)
    {
        mTxName.text = currentInfo.name + "系列";
        List<int> keyList = new List<int>(currentInfo.reachData.Keys);
        // The image count is the last key in reachData's enumeration order; an empty dictionary
        // gives zero images.
        int num = keyList.Count > 0 ? keyList[keyList.Count - 1] : 0;

        _EnlargeImage(num);

        for (int i = 0; i < num; i++)
        {
            mImgSetChecks[i].sprite = _GetRankSp(spRank, currentInfo.rank, i < currentInfo.typeNum);
        }
    }
}

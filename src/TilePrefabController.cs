/*
 * Paints the first nine child images of this object as a three-by-three grid showing a gun's
 * effect area, or hides the object when no gun is given. Each cell is first painted grey, except
 * the cell that marks the gun's own effect center, which is painted white. Each effect position is
 * then painted cyan, which can overwrite the white cell.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GF.Battle;

public class TilePrefabController : MonoBehaviour {

    public void Init(GunInfo gunInfo)
    {
        if (gunInfo != null)
        {
            gameObject.SetActive(true);
            // Maps each accepted effectGridCenter value to a 1-based child slot, in reverse order:
            // 7 maps to 9, 13 to 5 and 19 to 1. Any other value makes the lookup below throw
            // KeyNotFoundException.
            Dictionary<int, int> dicEffectGridCenter = new Dictionary<int, int>();
            dicEffectGridCenter.Add(7, 9);
            dicEffectGridCenter.Add(8, 8);
            dicEffectGridCenter.Add(9, 7);
            dicEffectGridCenter.Add(12, 6);
            dicEffectGridCenter.Add(13, 5);
            dicEffectGridCenter.Add(14, 4);
            dicEffectGridCenter.Add(17, 3);
            dicEffectGridCenter.Add(18, 2);
            dicEffectGridCenter.Add(19, 1);
            for(int i = 0; i < 9; i++)
            {
                // For example, an effectGridCenter of 13 maps to slot 5, so child index 4 is
                // painted white.
                if(i == dicEffectGridCenter[gunInfo.effectGridCenter] - 1)
                {
                    transform.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }else
                {
                    transform.GetChild(i).GetComponent<Image>().color = new Color32(106, 106, 106, 255);
                }
            }
            foreach(GridPos _gridPos in gunInfo.listEffectGridPos)
            {
                // Each position id is shifted by 13 minus the center, so the gun's center lands on
                // 13, and GridPos.map25to9 turns it into a 1-based slot. For example, with center
                // 7, a position whose id is 7 becomes 13.
                transform.GetChild(GridPos.map25to9[_gridPos.ToId() + 13 - gunInfo.effectGridCenter] - 1).GetComponent<Image>().color = new Color32(0, 255, 220,255);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}

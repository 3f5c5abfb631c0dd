/*
 * Fills a guide page's child Text components from GameData.dicGuideForTxt on Awake, using the
 * page's GameObject name as the key, and forwards its next and end button clicks to
 * GuideImageGuideController.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuidePageController : MonoBehaviour
{
    private GFGuideForTxt mGuideForTxt;
    public void OnClickNext()
    {
        GuideImageGuideController.Instance.OnClickNext();
    }
    public void OnClickEnd()
    {
        GuideImageGuideController.Instance.OnClickEnd();
    }
    void Awake()
    {
        // Instantiated prefabs carry a "(Clone)" suffix, so "Page1(Clone)" looks up the key
        // "Page1".
        string t_page_name = this.gameObject.name.Replace("(Clone)", string.Empty);
        if (null == GameData.dicGuideForTxt)
            return;
        if(GameData.dicGuideForTxt.ContainsKey(t_page_name))
        {
            mGuideForTxt = GameData.dicGuideForTxt[t_page_name];
        }
        else
        {
            return;
        }
        // Starts at index 1, so entry 0 of each array is never applied.
        for(int t_index = 1;t_index<mGuideForTxt.mPrefabTextName.Length;t_index++)
        {
            Text txt = this.transform.Find(mGuideForTxt.mPrefabTextName[t_index]).GetComponent<Text>();
            if(txt != null)
            {
                // Strips only leading and trailing braces, so "{Tap here}" becomes "Tap here".
                string text = mGuideForTxt.mPrefabConent[t_index].Trim(new char[] { '{', '}' });
                txt.text = text;
            }
        }
    }
}

/*
 * Shows a named UI text prefab at a world position. It reuses an inactive pooled copy with that
 * name, or loads and instantiates a new one under this transform.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkillTextController : MyMonoBehaviour
{
  public static SkillTextController Instance;

  private string TextPrefabName;

	void Awake()
	{
		Instance = this;
	}

  private List<GameObject> mPool = new List<GameObject>();

  public void SetSkillUIText(string textPrefabName, Vector3 worldPos, Vector3 offset)
  {
    TextPrefabName = textPrefabName;
    ShowSkillText(worldPos + offset);
  }

  private void ShowSkillText(Vector3 pos)
  {
    // Only inactive copies are reused, so texts shown at the same time each get their own
    // instance, and the pool grows to the largest such count.
    GameObject prefab = mPool.Find((i) => { return i.name.Equals(TextPrefabName) && !i.activeSelf; });
    if (prefab == null)
    {
      GameObject mGameObject = (GameObject)ResManager.GetObjectByPath("UGUIPrefabs/UI/" + TextPrefabName, ".prefab", null);
      if (mGameObject == null)
      {
        return;
      }
      prefab = Instantiate(mGameObject);
      prefab.name = TextPrefabName;
      mPool.Add(prefab);
      prefab.transform.SetParent(this.transform, false);
    }
    else
    {
      prefab.SetActive(true);
    }
    Vector2 suv = Camera.main.WorldToViewportPoint(pos);

    // Maps the viewport range 0..1 to a span centred on 0: a viewport x of 0.75 gives 512.
    prefab.transform.localPosition = new Vector3((suv.x - 0.5f) * 2048f, (suv.y - 0.5f) * ScreenHeight, 0);
  }

}

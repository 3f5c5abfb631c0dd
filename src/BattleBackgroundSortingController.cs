/*
 * Sets up a battle backdrop's render order and its day, night and snow look. Awake, which also
 * runs in the editor, combines the children for static batching and assigns sorting orders from
 * the ground downward. SetDayTime tints every child material and, on snowy missions, adds a
 * snowfall effect next to this object.
 */
using GF.Battle;
using UnityEngine;

[ExecuteInEditMode]
public class BattleBackgroundSortingController : MonoBehaviour {
    public MeshRenderer[] background;
    public MeshRenderer foreground;
    BattleBackgroundSortingController instance;
    public int orderGround = -15;

    void Awake () {
        StaticBatchingUtility.Combine (gameObject);

        // A child named 地面 must exist, or Awake throws.
        MeshRenderer groundMeshRenderer = transform.Find ("地面").GetComponent<MeshRenderer> ();
        groundMeshRenderer.sortingOrder = orderGround;

        // The foreground draws above the ground and background layers, at order 1.
        if (foreground != null)
            foreground.sortingOrder = 1;

        // Background renderers take descending orders below the ground: with the default -15 they
        // get -16, -17 and so on, so earlier array entries draw in front of later ones.
        int order = orderGround - 1;
        foreach (MeshRenderer mr in background) {
            mr.sortingOrder = order--;
        }
    }

    public void SetDayTime () {
        Color tempColor = Color.white;
        if (BattleController.Instance.isNight) {
            tempColor = new Color32 (88, 145, 238, 255);
        }

        // Reading Renderer.material makes a per-renderer copy, so the tint changes only this
        // backdrop's instances.
        foreach (MeshRenderer meshRenderer in GetComponentsInChildren<MeshRenderer> ()) {
            meshRenderer.material.SetColor ("_Color", tempColor);
        }

        Material material1 = null;
        Material material2 = null;
        Material material3 = null;
        Material material4 = null;
        Material material5 = null;

        // _Snow is reset to 0 on each named layer that exists; missing layers are skipped.
        if (transform.Find ("中景") != null) {
            material1 = transform.Find ("中景").GetComponent<MeshRenderer> ().material;
            material1.SetFloat ("_Snow", 0);
        }

        if (transform.Find ("近景") != null) {
            material2 = transform.Find ("近景").GetComponent<MeshRenderer> ().material;
            material2.SetFloat ("_Snow", 0);
        }

        if (transform.Find ("地面") != null) {
            material3 = transform.Find ("地面").GetComponent<MeshRenderer> ().material;
            material3.SetFloat ("_Snow", 0);
        }

        if (transform.Find ("前景") != null) {
            material4 = transform.Find ("前景").GetComponent<MeshRenderer> ().material;
            material4.SetFloat ("_Snow", 0);
        }

        if (transform.Find ("远景") != null) {
            material5 = transform.Find ("远景").GetComponent<MeshRenderer> ().material;
            material5.SetFloat ("_Snow", 0);
        }

        // The snowfall effect is parented to this object's parent and keeps its own local
        // transform.
        if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.snow) {
            GameObject effectSnowFall = (GameObject) ResManager.GetObjectByPath ("Effect/Other/SnowFallBattle", ".prefab");
            if (effectSnowFall != null) {
                GameObject snow = Object.Instantiate (effectSnowFall);
                snow.transform.SetParent (transform.parent, false);
            }
        }
    }

    void OnDestroy () {
        instance = null;
    }
}

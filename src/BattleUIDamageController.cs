/*
 * Shows floating damage numbers for the battle controller's damage event. It reuses text objects
 * from a queue and instantiates the prefab only when the queue is empty. Each text is then placed
 * on this canvas by projecting the world position through the main camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GF.Battle;

public class BattleUIDamageController : MonoBehaviour 
{
    public static BattleUIDamageController Instance;
    private BattleDamageTextController damageText;
    public Queue<BattleDamageTextController> listTextPool = new Queue<BattleDamageTextController>();

    void Awake()
    {
        Instance = this;
        BattleController.Instance.ShowDamageEvent += ShowDamageText;
    }

    private void ShowDamageText(Vector3 position, int damage, bool isCrit, bool isMiss, ArmorDefenseType adType)
    {
        if (gameObject==null)
        {
            return;
        }
        if(listTextPool.Count > 0)
        {
            damageText = listTextPool.Dequeue();
        }
        else
        {
            damageText = ((GameObject)GameObject.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/UI/DamageText", ".prefab"))).GetComponent<BattleDamageTextController>();
            // New texts get a reference back to this controller; pooled ones already carry it.
            damageText.controller = this;
        }
        damageText.transform.SetParent(transform, false);
        Vector2 vec = Camera.main.WorldToViewportPoint(position);
        // Viewport coordinates run from 0 to 1 and are centred and scaled to a 2048-wide layout.
        // For example, x = 0.75 gives a local x of 512; the vertical axis uses the current screen
        // height.
        damageText.transform.localPosition = new Vector3((vec.x - 0.5f) * 2048f, (vec.y - 0.5f) * MyMonoBehaviour.ScreenHeight);
        damageText.Init(damage, isCrit, isMiss, adType);
    }

    void OnDestroy()
    {
        Instance = null;
        if(listTextPool!=null)
        {
            // Clearing the queue drops only the references; the pooled objects themselves are not
            // destroyed here.
            listTextPool.Clear();
        }
    }
}

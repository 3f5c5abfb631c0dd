/*
 * Shows or hides a badge overlay on an ExButton's object. The badge GameObject is built from a
 * prefab on first use and parented under this object. UpdateBadge then sets its visibility from a
 * caller-supplied Func<bool>, or, when none is set, from a switch over BadgeType that queries
 * Data. SetType stores the condition or type and the offset, can lift the badge onto its own
 * overlay Canvas, and calls UpdateBadge at once; later UpdateBadge calls re-evaluate whatever was
 * stored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ExButton))]
public class Badge : MonoBehaviour
{

    ExButton button;
    /// <summary>
    /// Caches the ExButton on first access; RequireComponent means this object always carries one.
    /// </summary>
    public ExButton Button
    {
        get
        {
            if (button == null)
            {
                button = GetComponent<ExButton>();
            }
            return button;
        }
    }

    public BadgeType type;

    const string path = "UGUIPrefabs/Common/Badge";

    GameObject goBadge;

    /// <summary>
    /// Builds the badge lazily; offset is added only at creation, so changing offset after the
    /// first access does not move an existing badge.
    /// </summary>
    GameObject GoBadge
    {
        get
        {
            if (goBadge == null)
            {
                goBadge = Instantiate(ResManager.GetObjectByPath(path, ".prefab")) as GameObject;
                goBadge.transform.SetParent(transform, false);
                goBadge.transform.localPosition += offset;
            }
            return goBadge;
        }
    }

    internal void UpdateBadge()
    {
        bool show = false;
        // A non-null condition overrides type entirely, so after SetType(Func) has run, a later
        // SetType(BadgeType) still evaluates the old condition.
        if (condition != null)
        {
            show = condition.Invoke();
        }
        else
        {
            // BadgeType.Close has no case, so it leaves show false and the badge hidden.
            switch (type)
            {
                case BadgeType.ExistsGunToCombine:
                    show = Data.GetGunsSuggestedToCombine().Count > 0;
                    break;
                case BadgeType.ExistsNewMail:
                    show = Data.ExistsNewMail();
                    break;
                case BadgeType.ExistsGunFix:
                    show = Data.ExistsGunToFix();
                    break;
                case BadgeType.ExistsNewQuest:
                    show = Data.ExistsNewQuest();
                    break;
                case BadgeType.ExistsNewGood:
                    show = Data.ExistsNewGood();
                    break;
                case BadgeType.ExistsHomeToFactory:
                    show = Data.ExistsGunToDevelop() || Data.ExistsEquipToDevelop() || Data.GetGunsSuggestedToCombine().Count > 0;
                    break;
                case BadgeType.ExistsGunToDevelop:
                    show = Data.ExistsGunToDevelop();
                    break;
                case BadgeType.ExistsEquipToDevelop:
                    show = Data.ExistsEquipToDevelop();
                    break;
                case BadgeType.ForcedDisplay:
                    show = true;
                    break;
                case BadgeType.ExistsCarnivalRewards:
                    show = Data.ExistsNewCarnivalPrizeRewards();
                    break;

            }
        }
        GoBadge.SetActive(show);
    }


    /// <summary>
    /// Vector2 offsets passed to SetType are widened here with z = 0.
    /// </summary>
    public Vector3 offset;
    internal Func<bool> condition;

    public enum BadgeType
    {
        Close,
        ExistsGunToCombine,
        ExistsGunFix,
        ExistsNewMail,
        ExistsNewQuest,
        ExistsNewGood,
        ExistsHomeToFactory,
        ExistsGunToDevelop,
        ExistsEquipToDevelop,
        ExistsCarnivalRewards,
        ForcedDisplay,
    }

    /// <summary>
    /// Fields are assigned before GoBadge is touched, so a first-time creation picks up the new
    /// offset.
    /// </summary>
    public void SetType(Func<bool> condition, Vector2 offset, bool SetTop = false)
    {
        this.condition = condition;
        this.offset = offset;
        if (SetTop)
        {
            //把徽章拉到最上层
            if (GoBadge.GetComponent<Canvas>() == null)
            {
                // An overlay Canvas with overrideSorting and order 100 draws the badge above
                // ordinary UI; the null check keeps repeated calls from adding a second Canvas.
                Canvas cav = GoBadge.AddComponent<Canvas>();
                cav.overrideSorting = true;
                cav.renderMode = RenderMode.ScreenSpaceOverlay;
                cav.sortingOrder = 100;
                cav.pixelPerfect = false;
            }
        }
        UpdateBadge();

    }

    /// <summary>
    /// Same flow as the Func overload, but for a preset BadgeType.
    /// </summary>
    public void SetType(BadgeType type, Vector2 offset, bool SetTop = false)
    {
        this.type = type;
        this.offset = offset;
        if (SetTop)
        {
            //把徽章拉到最上层
            if (GoBadge.GetComponent<Canvas>() == null)
            {
                Canvas cav = GoBadge.AddComponent<Canvas>();
                cav.overrideSorting = true;
                cav.renderMode = RenderMode.ScreenSpaceOverlay;
                cav.sortingOrder = 100;
                cav.pixelPerfect = false;
            }
        }
        UpdateBadge();
    }





}

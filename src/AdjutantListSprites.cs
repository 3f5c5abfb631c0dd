/*
 * Holds the filter icon sprites that AdjutantListController indexes by filter value.
 */
using UnityEngine;

public class AdjutantListSprites : MonoBehaviour {
    public Sprite[] arrSpriteFilterIcon;
}

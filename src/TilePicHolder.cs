/*
 * Holds a sprite array assigned in the inspector for other components.
 */
using UnityEngine;

public class TilePicHolder : MonoBehaviour {
    public Sprite[] arrSprite;
}

/*
 * Empty component base, derived from MyMonoBehaviour, that AVGPicController extends.
 */
using UnityEngine;

public class AVGEffectController : MyMonoBehaviour
{
    public AVGEffectController() { }
}

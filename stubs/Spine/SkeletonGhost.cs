// Stand-in for SkeletonGhost (spine-unity module, global namespace as the game's files use it): the ghost trail of a skeleton; drawing is a no-op.
using UnityEngine;

public class SkeletonGhost : MonoBehaviour
{
}

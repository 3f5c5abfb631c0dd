// Stand-in for Spine.Unity.AtlasAsset (spine-unity): a texture atlas asset and its materials.
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
        public Material[] materials;
    }
}

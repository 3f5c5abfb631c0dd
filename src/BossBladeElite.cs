/*
 * Pins two effect objects to the boss skeleton on every frame. Effect1 follows the eyeR bone at a
 * fixed offset, and Effect2 sits above the hip bone by effect2offset.
 */
using Spine;
using UnityEngine;

public class BossBladeElite : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;
    public GameObject Effect1;
    public GameObject Effect2;
    private Bone eyeRBone;
    private Bone hipBone;
    public float effect2offset;
    // Use this for initialization
    void Start()
    {
        eyeRBone = skeletonAnimation.skeleton.FindBone("eyeR");
        hipBone = skeletonAnimation.skeleton.FindBone("hip");
        // Overwrites any inspector value: 0.352 in the Battle scene, 0.65 in any other scene.
        if (Application.loadedLevelName == "Battle")
        {
            effect2offset = 0.352f;
        }
        else
        {
            effect2offset = 0.65f;
        }
    }
    // Update is called once per frame
    void Update()
    {
        Effect1.transform.localPosition = new Vector3(eyeRBone.WorldX + 0.513f, eyeRBone.WorldY + 0.12f, -0.0001f);
        Effect2.transform.localPosition = new Vector3(hipBone.WorldX, hipBone.WorldY + effect2offset, -0.0001f);
    }
}

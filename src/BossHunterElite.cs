/*
 * Keeps two effect objects on the boss skeleton every frame. Effect1 sits at an offset from the
 * eyeL bone, which is held in eyeRBone, and Effect2 sits 0.357 above the hip bone.
 */
using Spine;
using UnityEngine;

public class BossHunterElite : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;
    public GameObject Effect1;
    public GameObject Effect2;
    private Bone eyeRBone;
    private Bone hipBone;
	// Use this for initialization
	void Start ()
    {
        eyeRBone = skeletonAnimation.skeleton.FindBone("eyeL");
        hipBone = skeletonAnimation.skeleton.FindBone("hip");
    }
	// Update is called once per frame
	void Update ()
    {
        Effect1.transform.localPosition = new Vector3(eyeRBone.WorldX+0.535f, eyeRBone.WorldY+0.143f, -0.0001f);
        Effect2.transform.localPosition = new Vector3(hipBone.WorldX, hipBone.WorldY + 0.357f, -0.0001f);
	}
}

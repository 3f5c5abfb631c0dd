/*
 * Particle bullet whose material texture is mirrored horizontally when it travels toward negative
 * x.
 */
using UnityEngine;
using GF.Battle;

public class BladeParticleBulletController : ParticleBulletController
{
    public Material matNeedReverse;

    protected override void RotateBullet()
    {
        base.RotateBullet();
        // When the start is right of the target, a UV offset of 1 with scale -1 flips the texture;
        // otherwise an offset of 0 and scale 1 restore it.
        if (this.startPosition.x - this.targetPosition.x > 0)
        {
            matNeedReverse.mainTextureOffset=new Vector2(1f, 0f);
            matNeedReverse.mainTextureScale=new Vector2(-1f, 1f);
        }
        else
        {
            matNeedReverse.mainTextureOffset = new Vector2(0f, 0f);
            matNeedReverse.mainTextureScale = new Vector2(1f, 1f);
        }
    }
}

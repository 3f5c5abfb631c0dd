/*
 * Stretches and orients the sniper skill bullet between its start and target positions, using the
 * x–z plane.
 */
using UnityEngine;

public class BattleSniperSkillBulletController : BattleBulletController 
{
    void Awake()
    {
        transform.position = (startPosition + targetPosition) / 2f;
        float angle = 180f / Mathf.PI * Mathf.Atan((startPosition.z - targetPosition.z) / (startPosition.x - targetPosition.x));
        // For example, start (2,0,0) and target (0,0,2) give atan(-1) = -45°, and +180 turns it to
        // 135°, which faces the target.
        if (startPosition.x - targetPosition.x > 0)
        {
            angle += 180;
        }
        transform.Rotate(0, 0, angle);
    }
    
    void Update() 
    {
    }
}

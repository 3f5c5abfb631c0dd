/*
 * Converts between battle grid cells and world positions on the x/z plane. It uses
 * BattleController.Instance.friendlyArmyOffset to shift the friendly side horizontally. It also
 * holds default five-member formation offsets for friendly and enemy units.
 */
using UnityEngine;

namespace GF
{
    namespace Battle
    {
        public class BattleData
        {
            //1 默认阵型 实例化后会被赋值
            public static readonly Vector3[] arrPrefabFriendlyMemberPosition = new Vector3[]
            {
                new Vector3(0f,0.00f,0f),
                new Vector3(-1.5f,0.00f,-1f),
                new Vector3(-1.5f,0.00f,1f),
                new Vector3(-0.75f,0.00f,-0.6f),
                new Vector3(-0.75f,0.00f,0.6f)
            };

            //1 默认阵型 实例化后会被赋值
            public static readonly Vector3[] arrPrefabEnemyMemberPosition = new Vector3[]
            {
                new Vector3(0f,0.00f,0f),
                new Vector3(-1f,0.00f,-1f),
                new Vector3(-1f,0.00f,1f),
                new Vector3(1f,0.00f,1f),
                new Vector3(1f,0.00f,-1f)
            };

            /// <summary>
            /// Each column step is 2.4 units in x and each row step is 4.2 units in z, so (1,2)
            /// gives (0.7, 0, 2.4). With explosionAreaOffset set, x also moves by
            /// friendlyArmyOffset - 4.55 and z moves by +0.123.
            /// </summary>
            public static Vector3 GetPositionFromGrid(GridPos pos,bool explosionAreaOffset = false)
            {
                float widthOffset = 2.4f;
                float heightOffset = 4.2f;

                Vector3 position = new Vector3(pos.x * widthOffset - 1.7f,0,pos.y * heightOffset - 6f);

                if (explosionAreaOffset)
                {
                    return position - new Vector3(4.55f - BattleController.Instance.friendlyArmyOffset,0, -0.123f);
                }

                return position;
            }

            /// <summary>
            /// Shifts the hit point into a local frame, then buckets x at 2.5 and 5 and z at
            /// 3.633333 and 7.266667. Anything outside those limits falls into cell 0 or 2.
            /// Example: with x = friendlyArmyOffset - 4 and z = 0, the local point is (3.5, 7.2),
            /// which gives cell (1,1).
            /// </summary>
            public static GridPos GetGridPositionFromClick(Vector3 hitPosition)
            {
                Vector2 pos = new Vector2(hitPosition.x - BattleController.Instance.friendlyArmyOffset + 7.5f, hitPosition.z + 7.2f);
                int xOffset = 0;
                int yOffset = 0;
                
                if(pos.x > 5f)
                {
                    xOffset = 2;
                }
                else if(pos.x > 2.5f)
                {
                    xOffset = 1;
                }
                else
                {
                    xOffset = 0;
                }

                if(pos.y > 7.266667f)
                {
                    yOffset = 2;
                }
                else if(pos.y > 3.633333f)
                {
                    yOffset = 1;
                }
                else
                {
                    yOffset = 0;
                }
                return new GridPos(xOffset, yOffset);

            }
        }
    }
}

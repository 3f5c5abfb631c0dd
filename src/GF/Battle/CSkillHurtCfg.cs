/*
 * Internal class with only an empty parameterless constructor.
 */
using UnityEngine;

namespace GF.Battle
{
    class CSkillHurtCfg
    {
        public CSkillHurtCfg()
        {

        }
    }
}

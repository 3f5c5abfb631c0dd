/*
 * Component whose Start and Update are empty, so it does nothing each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GF.Battle;

public class SimulatorDefenseTrialForeBattleController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }       
}

/*
 * Concrete UI instance for the battle screen that adds no element setup of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleUIController : _tBaseUIInstance<BattleUIController> 
{
    protected override void InitUIElements()
    {
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }
}

/*
 * Unity UI element whose Awake only runs the base class's extra-text setup; neither override adds
 * behaviour of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class DormInfoUIController : _tBaseUIElement<DormInfoUIController>
{
    public override void Awake()
    {
        InitExTextElement();
    }

    protected override void InitUIElements()
    {
       
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }
}

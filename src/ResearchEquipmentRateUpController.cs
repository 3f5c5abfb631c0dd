/// <summary>
/// Shows one bonus row of an equipment upgrade preview, a before value, an after value and a title,
/// in three text elements looked up by path through the UI holder. SetRateUpText writes all three
/// at once.
/// </summary>
public class ResearchEquipmentRateUpController : _tBaseUIInstance<ResearchEquipmentRateUpController>
{
    public UnityEngine.UI.Text textBefore
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("TextBefore"); }
    }

    public UnityEngine.UI.Text textAfter
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("TextAfter"); }
    }

    public UnityEngine.UI.Text textTitle
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Rate"); }
    }

    protected override void InitUIElements()
    { 
    }

    public void SetRateUpText(string before, string after, string title)
    {
        this.textBefore.text = before;
        this.textAfter.text = after;
        this.textTitle.text = title;
    }
}

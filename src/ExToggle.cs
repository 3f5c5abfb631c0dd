/*
 * Makes a Button one member of a toggle group: a click turns this toggle on and every other one
 * listed by the parent's CommonToggleGroupController off. The on state shows the sprite in slot 1,
 * or an orange tint when that slot is empty, and a disabled toggle ignores clicks and Switch
 * calls.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ExToggle : _tBaseUIElement<ExToggle>
{
	public delegate void ExToggleRefeshOver(bool val);

    public Button button;

    private Image _image;

    public Sprite[] arrSprite = new Sprite[2];

    private CommonToggleGroupController _toggleGroup;

    public bool isDisable;

    public Image image
    {
        get
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }

            return _image;
        }

        set
        {
            _image = value;
        }
    }

    public CommonToggleGroupController toggleGroup
    {
        get
        {
            // Searched on the direct parent only, until found or set; with no parent it stays
            // null.
            if (_toggleGroup == null && transform.parent != null)
            {
                _toggleGroup = transform.parent.GetComponent<CommonToggleGroupController>();
            }
            return _toggleGroup;
        }
        set { _toggleGroup = value; }
    }

    public override void Awake()
    {
        base.Awake();
        button = GetComponent<Button>();
        button.onClick.AddListener(UpdateGroupAppearance);
        if (arrSprite[0] == null){
            arrSprite[0] = image.sprite;
        }
    }

    public virtual void UpdateGroupAppearance()
    {
        if (isDisable){
            return;
        }

        // This toggle turns on only if the group's list holds it; each other member gets
        // Switch(false).
        foreach (ExToggle item in toggleGroup.listToggle){
            item.Switch(item == this);
        }
    }

    public void SwitchSprite(int id)
    {
        image.sprite = arrSprite[id];
    }

    public void Switch(bool isOn)
    {
        if (isDisable){
            return;
        }

        // The colour highlight applies only when no "on" sprite is set in slot 1; otherwise Switch
        // swaps between the sprites in slots 0 and 1.
        if (arrSprite[1] == null){
            if (isOn){
                image.color = new Color32(255, 180, 0, 255);
            }
            else{
                image.color = Color.white;
            }
        }
        else{
            SwitchSprite(isOn ? 1 : 0);
        }
    }

    /// <summary>
    /// After this, Switch and UpdateGroupAppearance return early, so the grey stays until
    /// SwitchDisable(false) sets white again.
    /// </summary>
    public void SwitchDisable(bool _isDiable = true)
    {
        image.color = _isDiable ? Color.gray : Color.white;
        isDisable = _isDiable;
    }

    protected override void InitUIElements()
    {
    }
}

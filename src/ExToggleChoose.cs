/*
 * Toggle that shows its on state with OppositeSprite, or with an OppositeColor tint when no such
 * sprite is set, and restores the starting sprite and colour when off; Awake applies the state the
 * toggle starts in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExToggleChoose : Toggle
{
    public Sprite NormalSprite;
    public Sprite OppositeSprite;

    public Color OppositeColor = Color.white;
    private Color coloruse = Color.white;

    protected override void Awake()
    {
        if (image != null)
        {
            if (NormalSprite == null){
                NormalSprite = image.sprite;
            }

            coloruse = image.color;

            if (isOn){
                if (OppositeSprite != null){
                    image.sprite = OppositeSprite;
                }
                else{
                    image.color = OppositeColor;
                }
            }
            else{
                image.color = coloruse;
                if (NormalSprite != null){
                    image.sprite = NormalSprite;
                }
            }
        }

        onValueChanged.AddListener(Switch);
    }

    private void Switch(bool select)
    {
        if (select){
            if (OppositeSprite != null){
                image.sprite = OppositeSprite;
            }
            else{
                image.color = OppositeColor;
            }
        }
        else{
            // Turning off always resets the saved colour, undoing an OppositeColor tint; turning
            // on with a sprite leaves the colour alone.
            if (NormalSprite != null){
                image.sprite = NormalSprite;
            }
            image.color = coloruse;
        }
    }
}

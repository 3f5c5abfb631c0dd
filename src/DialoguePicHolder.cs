/*
 * Holds a prefab's portrait sprites and matching alpha textures. SetSprite applies one by index
 * and binds its alpha texture through a lazily made material, or clears the material when none
 * exists.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DialoguePicHolder : MonoBehaviour
{
    public Sprite[] pic;

    public Texture2D[] picAlpha;

    private Material arrMat;

    public Material ArrMat
    {
        get
        {
            if (arrMat == null)
            {
                // One material per holder is shared by every image it sets, so the latest
                // _AlphaTex applies to all of them.
                arrMat = new Material(Shader.Find("Unlit/UGUITexComplex"));
            }
            return arrMat;
        }
    }

    public void SetSprite(Image image,int order)
    {
        image.sprite = pic[order];
        Texture2D alphaTex = alphaTexture(order);

        if(alphaTex!=null)
        {
            image.material =ArrMat;
            ArrMat.SetTexture("_AlphaTex", alphaTex);
        }
        else
        {
            image.material =null;
        }            
    }

    private Texture2D alphaTexture(int order)
    {
        if (picAlpha.Length <= order)
        {
            NDebug.LogError("picAlpha设置长度不够");
            return null;
        }
        if (picAlpha[order] == null)
        {
            NDebug.LogError("未挂Alpha图");
            return null;
        }
        return picAlpha[order];
    }
}

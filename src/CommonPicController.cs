/*
 * Shows a character picture on an Image through a lazily created material, switching between
 * normal and damaged art. A two-sprite array switches the sprite and alpha texture per state. A
 * one-sprite array sets _Size to 0.5 and selects the state through _Move, 0 or 0.5. ShowTuJian
 * sets up a single sprite with a blend texture and scale and offset values for grey list views.
 * When ConfigData.hexie is set, the damaged state shows the normal art.
 */
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;

public class CommonPicController : MonoBehaviour {
    public bool hurt;
    private Material arrMat;
    public Sprite[] arrPic;
    public Texture2D[] arrAlphaPic;
    public float flashAmount;
    public Image imagePic;
    
    private Material alphaMat;
  
    public Material ArrMat{
    	get{
    		if(arrMat == null){
    			// Created on first use per component, so each controller owns its own material
    			// instance.
    			arrMat = new Material(Shader.Find("Unlit/UGUITexComplex"));
    		}
    		return arrMat;
    	}
    }
	// 切换受击
	public void SwitchDamaged(bool isHurt, Image image = null)
	{
		// While a UISimulatorFormation exists, the normal art is always shown.
		if(_tBaseUIInstanceDynamic<UISimulatorFormation>.isExist){
			isHurt = false;
		}
		if(image != null){
			imagePic = image;
		}
		// Falls back to the Image on this object when neither the argument nor the field supplies
		// one.
		if(imagePic == null){
			imagePic = transform.GetComponent<Image>();
		}

		if(arrPic.Length == 2 ){
			// Overwrites the damaged entries in the arrays themselves, so the normal art also
			// persists for later calls.
			if(ConfigData.hexie){
				if(arrPic[0] != null){
					arrPic[1] = arrPic[0];
				}
				if(arrAlphaPic[0] != null){
					arrAlphaPic[1] = arrAlphaPic[0];
				}
			}
			// The sprite is swapped only when both states exist; otherwise the current sprite
			// stays.
			if(arrPic[1] != null && arrPic[0] != null){
				imagePic.sprite = isHurt ? arrPic[1] : arrPic[0];
			}
			imagePic.material = ArrMat;
			if(arrAlphaPic[0] != null && arrAlphaPic[1] != null){
				Texture2D arrTex = isHurt ? arrAlphaPic[1] : arrAlphaPic[0];
				ArrMat.SetTexture("_AlphaTex", arrTex);
			}
			// Two-sprite mode uses full-size, unshifted sampling, because each state is a separate
			// sprite.
			ArrMat.SetFloat("_Size", 1f);
			ArrMat.SetFloat("_Move", 0f);
            ArrMat.SetFloat("_ScalePic", 1f);
            ArrMat.SetFloat("_OffsetPic", 0f);
		}else if(arrPic.Length == 1){
			if(arrPic[0] != null){
				imagePic.sprite = arrPic[0];
			}
			imagePic.material = ArrMat;
			if(arrAlphaPic[0] != null){
				ArrMat.SetTexture("_AlphaTex", arrAlphaPic[0]);
			}
			ArrMat.SetFloat("_Size", 0.5f);
            ArrMat.SetFloat("_ScalePic", 1f);
            ArrMat.SetFloat("_OffsetPic", 0f);
            // Single-sprite mode forces a 256 by 512 rect, whatever the sprite's size.
            this.GetComponent<RectTransform>().sizeDelta = new Vector2(256,512);
            // The shifted state is selected only when hurt and hexie is off.
            if (isHurt && !ConfigData.hexie)
            {
                ArrMat.SetFloat("_Move", 0.5f);
            }
            else
            {
                ArrMat.SetFloat("_Move", 0f);
            }
			//图鉴的界面使用的方法
			if(transform.parent != null){
				// _UseClip is on only under a RectMask2D parent. With no parent, the previous
				// value stays.
				if(transform.parent.GetComponent<RectMask2D>() != null){
					ArrMat.SetFloat("_UseClip", 1f);
				}else{
					ArrMat.SetFloat("_UseClip", 0f);
				}
			}
		}
	}
    	/// <summary>
    	/// 在列表中黑灰色的时候，模拟使用摄像机拍的灰度特写图
    	/// </summary>
    	/// <param name="blendTex">Blend tex.</param>
    	/// <param name="scalePic">Scale pic.</param>
    	/// <param name="offsetPic">Offset pic.</param>
	public void ShowTuJian(Texture2D blendTex = null,float scalePic = 0.65F, float offsetPic = 0.35F){
		if(arrPic[0] != null){
			imagePic.sprite = arrPic[0];
		}
		imagePic.material = ArrMat;
		if(arrAlphaPic[0] != null){
			ArrMat.SetTexture("_AlphaTex", arrAlphaPic[0]);
		}
		ArrMat.SetFloat("_Size", 0.5f);
		this.GetComponent<RectTransform>().sizeDelta = new Vector2(256,512);
		ArrMat.SetFloat("_Move", 0f);
		if(blendTex != null){	
			ArrMat.SetTexture("_BlendTex", blendTex);
		}
        // Scale and offset, 0.65 and 0.35 by default, go straight to the shader, whereas
        // SwitchDamaged resets them to 1 and 0.
        ArrMat.SetFloat("_ScalePic", scalePic);
        ArrMat.SetFloat("_OffsetPic", offsetPic);

		//图鉴的界面使用的方法
		if(transform.parent != null){
			if(transform.parent.GetComponent<RectMask2D>() != null){
				ArrMat.SetFloat("_UseClip", 1f);
			}else{
				ArrMat.SetFloat("_UseClip", 0f);
			}
		}
	}
}

using UnityEngine;
using UnityEngine.UI;
using GF.Battle;

public class BattlePicController : MonoBehaviour
{
    public Image pic;
    public Animator animator;
    public Material material;
    public float flashAmount;

    void Awake()
    {
        // This subscribes to a static event and unsubscribes in OnDestroy, so the handler lives as long
        // as this component does.
        BattleController.ShowPicEvent += ShowPic;
        pic.SetNativeSize();
    }

    void OnDestroy()
    {
        BattleController.ShowPicEvent -= ShowPic;
    }

    void Update()
    {
        if (material == null)
            return;

        // The flash amount is clamped to the range 0 to 1 every frame, so animation or inspector
        // values outside it cannot reach the shader.
        flashAmount = Mathf.Clamp(flashAmount, 0, 1);

        material.SetFloat("_FlashAmount", flashAmount);
    }

    private void ShowPic(Sprite pic)
    {
        this.pic.sprite = pic;
        animator.Play("Show");
    }
}

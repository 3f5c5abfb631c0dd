/*
 * Grows and shrinks a quad that marks a lit area, using DOTween scale animations that start and
 * end at zero scale.
 */
using UnityEngine;
using DG.Tweening;
public class SpotNightQuad : MonoBehaviour {

    private Material materialUse;

	public void Awake () {
        materialUse = gameObject.GetComponent<Renderer>().material;
        transform.localScale = Vector3.zero;
	}

    public void OpenBrightArea(float size,float time = 1f)
    {
        // Kills any running tween first, so a pending close cannot hide the object after it has
        // been reopened.
        transform.DOKill();
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        Vector3 target = Vector3.one * size;
        transform.DOScale(target, time).SetEase(Ease.OutQuad).Play();
    }

    public void CloseBrightArea(float time = 1f)
    {
        transform.DOScale(Vector3.zero, time).SetEase(Ease.OutQuad).Play().OnComplete(()=>
        {
            gameObject.SetActive(false);
        });
    }

    public void SetClose()
    {
        transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }
}

/*
 * Shows the favor loss number, drifting it down and right over 2 seconds while it pops in and
 * shrinks away, then destroys its object when the move ends.
 */
using DG.Tweening;
using UnityEngine;

public class BattleResultLabelFavorDownTextController : MonoBehaviour
{
    public void Play( int amount )
    {
        GetComponent<UnityEngine.UI.Text>().text = amount+"";

        transform.DOLocalMove( transform.localPosition + new Vector3( 40, -110 , 0 ), 2f ).OnComplete( DestroySelf ).Play();
            
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.10f).Play();
        transform.DOScale( Vector3.zero, 0.91f) . SetDelay (0.5f) . SetEase( Ease.InQuart ).Play();
    }

    void Update() {

	}

    void DestroySelf()
    {
        Destroy( gameObject );
    }
}

/*
 * Controls the floating-heart item on the main canvas and the favor effects that live under the
 * main camera. Instance finds the component under MainCanvas on first use and is cleared in
 * OnDestroy, so the next access searches again. Each effect first hides the idle hearts.
 * PlayEffectFinish restores them only if favor clicks remain, and it stops and hides the level-up
 * animator and its light.
 */
using UnityEngine;



using UnityEngine.UI;

using DG.Tweening;



/// <summary>

/// KalinL 飘出爱心

/// </summary>

public class MallShowKalinaLoveItem : _tBaseUIElement<MallShowKalinaLoveItem>

{

    #region Obj

    public GameObject goShowLove { get { return uiHolder.GetUIElement<GameObject>("ShowLove"); } }



    /// <summary>
    /// These effect objects are found under the main camera on every access, never cached.
    /// </summary>
    public Animator animFavorUp { get { return UnityEngine.Camera.main.transform.FindChild("好感度等级上升").GetComponent<Animator>(); } }

    public ParticleSystem particleFavorLevelText { get { return UnityEngine.Camera.main.transform.FindChild("格林娜好感度/扩散的爱心").GetComponent<ParticleSystem>(); } }

    public ParticleSystem particleFavorLevelUpLight { get { return UnityEngine.Camera.main.transform.FindChild("好感度等级上升/好感度上升光效").GetComponent<ParticleSystem>(); } }

    #endregion



    private static MallShowKalinaLoveItem _instance;



    public void ShowLove(bool isShowLove)
    {
        goShowLove.SetActive(isShowLove);
    }

    public static MallShowKalinaLoveItem Instance

    {

        get

        {

            if (_instance == null)

            {

                _instance = CommonController.MainCanvas.transform.FindChild("KalinLoveItem").GetComponent<MallShowKalinaLoveItem>();

            }

            return _instance;

        }

    }



    /// <summary>
    /// Clearing the static reference makes the next Instance access search the canvas again rather
    /// than return a destroyed object.
    /// </summary>
    public override void OnDestroy()

    {

        _instance = null;

        base.OnDestroy();

    }



    protected override void InitUIElements()

    {

    }



    #region Method



    public void PlayFavorHeartAnim()

    {

        ShowLove(false);

        particleFavorLevelText.gameObject.SetActive(true);

        particleFavorLevelText.Play();



    }

    public void PlayFavorLevelUpAnim()

    {

        ShowLove(false);

        animFavorUp.gameObject.SetActive(true);



        animFavorUp.Play("KalinaLevelUp");



        // The light starts one sixth of a second after the animation. The method is called by
        // name, so its name must stay PlayFavorLevelUpLight.
        Invoke("PlayFavorLevelUpLight", 0.166666f);

    }



    private void PlayFavorLevelUpLight()

    {

        particleFavorLevelUpLight.gameObject.SetActive(true);

        particleFavorLevelUpLight.Play();

    }

    public void PlayEffectFinish()

    {

        // The hearts reappear only while favor clicks remain.
        if (GameData.kalinaFavorInfo.currentFavorRestClickNum > 0)

        {

            ShowLove(true);

        }

        animFavorUp.Stop();

        animFavorUp.gameObject.SetActive(false);

        particleFavorLevelUpLight.gameObject.SetActive(false);

    }

    #endregion

}

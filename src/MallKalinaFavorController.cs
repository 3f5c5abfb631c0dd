/*
 * Drives the adjutant panel in the mall, where the character slides in, speaks random lines and
 * gains favor when tapped. InitUIElements wires the buttons and starts an 0.8 second slide, and
 * the slide's callback opens the dialogue and shows the heart item. Start loads the picture and
 * then either asks the server for a level-up or plays a greeting. A tap sends a click request
 * while clicks remain and plays a line otherwise. The canClick flag is shared across the click
 * path: each effect clears it, and PlayEffectFinish sets it again one second later.
 * MallShowKalinaLoveItem plays the actual heart and level-up visuals.
 */
using UnityEngine;


using System.Collections.Generic;

using UnityEngine.UI;

using DG.Tweening;



/// <summary>
/// One line the character can speak: its category, level, audio clip name and displayed text.
/// </summary>
public class KalinaVoiceContent

{

    public KalinaContentType type;

    public int level;

    public string audioName;

    public string content;

}



public class MallKalinaFavorController : _tBaseUIInstance<MallKalinaFavorController>

{

    private int currentNPCId = -1;

    private int currentFavorOneClickValue = 0;

    public int currentFavorLevel = 0;



    private NpcInfo currentNPC;

    private List<KalinaFavorLevelLimit> listKalinaFavorLimit;

    private Image[] arrImageHeart;



    public bool canClick = true;

    #region Obj

    public Text textDialogue { get { return uiHolder.GetUIElement<Text>("板娘对话框/Text"); } }

    public GameObject goDialogBox { get { return uiHolder.GetUIElement<GameObject>("板娘对话框"); } }

    public Button buttonPic { get { return uiHolder.GetUIElement<Button>("KalinaClick"); } }

    private TweenPosition tweenPosition { get { return uiHolder.GetUIElement<TweenPosition>("KalinaClick/picHolder"); } }

    public Button btnChangeCloth { get { return uiHolder.GetUIElement<Button>("btnChangeCloth"); } }

    public GameObject goHeart { get { return uiHolder.GetUIElement<GameObject>("心底"); } }

    /// <summary>
    /// Looked up under the main canvas on every access instead of through uiHolder.
    /// </summary>
    public ExButton goDialogMask

    {

        get

        {

            return CommonController.MainCanvas.transform.FindChild("dialogMask").GetComponent<ExButton>();

        }

    }

    #endregion



    protected override void InitUIElements()

    {

        listKalinaFavorLimit = GameData.listKalinaFavorLevelLimit;

        currentNPC = GameData.listNpcInfo.GetDataById(currentNPCId);



        currentFavorOneClickValue = GameData.kalinaFavorInfo.oneClickValue;



        buttonPic.onClick.AddListener(OnClickPic);

        btnChangeCloth.onClick.AddListener(OnClickChangeCloth);



        // A tap on the full-screen mask closes both the dialogue box and the mask.
        goDialogMask.onClick.AddListener(() => { ShowDialog(false); });



        MallShowKalinaLoveItem.Instance.gameObject.SetActive(false);

        // Slides the picture from x 480 to x 143 at a fixed y of 389, over the same 0.8 seconds
        // used by the fade in LoadNPCPic.
        tweenPosition.from = new Vector2(480, 389);

        tweenPosition.to = new Vector2(143, 389);

        tweenPosition.usefrom = true;

        tweenPosition.duration = 0.8f;

        tweenPosition.callBack = () =>

        {

            ShowDialog(true);



            // The heart item is shown only while favor clicks remain for the player.
            if (GameData.kalinaFavorInfo.currentFavorRestClickNum > 0)

            {

                MallShowKalinaLoveItem.Instance.gameObject.SetActive(true);

                MallShowKalinaLoveItem.Instance.ShowLove(true);

            }



        };

        tweenPosition.Play();

    }



    void Start()

    {

        LoadNPCPic();



        // A pending level-up takes priority over the greeting voice.
        if (Data.CanKalinaFavorLevelUp())

        {

            FavorLevelUp();

        }

        else

        {

            PlayVoice(KalinaContentType.mall);

        }

    }



    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    #region method



    public void LoadNPCPic()

    {

        var c = CommonController.LoadBigPic(currentNPC.code, tweenPosition.transform, GameData.kalinaFavorInfo.currentSkinId, null);

        if (c.imagePic != null)

        {

            // Starts fully transparent so the DOFade below brings the picture in from alpha 0 to
            // 1.
            c.imagePic.color = new Color(1, 1, 1, 0);

            c.SwitchDamaged(false);



            var p = c.GetComponent<Image>().DOFade(1, 0.8f).Play();

        }

    }



    public void PlayVoice(KalinaContentType type)

    {

        // Any exception from the lookup, the UI or the audio call is logged and swallowed, so a
        // missing line never breaks the panel.
        try

        {

            var p = Data.GetRandomKalinaVoiceAndText(type);

            ShowDialog(true);

            textDialogue.text = p.content;

            CommonAudioController.Instance.PlayNpcVoiceEvent.Invoke(p.audioName, currentNPC.code);

        }

        catch (System.Exception e)

        {

            NDebug.LogError(e, "");

        }

    }



    public void OnClickPic()
    {
        // Ignores taps while an effect is playing.
        if (!canClick) return;

        // With no clicks left, no request is sent and only a level-category line plays.
        if (GameData.kalinaFavorInfo.currentFavorRestClickNum > 0)
        {
            ConnectionController.CreateConnection(new RequestClickKalina(), RequestClickKalinaHandler);
        }
        else
        {
            PlayVoice(KalinaContentType.level);
        }
    }


    private void RequestClickKalinaHandler(RequestClickKalina www)
    {
        OnChangeFavor(KalinaContentType.level);
    }



    public void FavorLevelUp()
    {
        ConnectionController.CreateConnection(new RequestKalinaUpLevel(), RequestKalinaUpLevelHandler);
    }



    /// <summary>
    /// Runs after a successful click. It either requests a level-up or plays a line together with
    /// the heart effect.
    /// </summary>
    public void OnChangeFavor(KalinaContentType type)

    {

        if (Data.CanKalinaFavorLevelUp())

        {

            FavorLevelUp();

        }

        else

        {

            PlayVoice(type);



            PlayHeartEffect();

        }

    }



    private void RequestKalinaUpLevelHandler(RequestKalinaUpLevel www)
    {
        PlayLevelUpEffect();

        PlayVoice(KalinaContentType.levelUp);
    }



    public void ShowBadge(bool showOrHide)

    {

        if (showOrHide)

        {

            btnChangeCloth.GetComponent<Badge>().SetType(Badge.BadgeType.ForcedDisplay, new Vector2(96.1f, 47.9f), true);

        }

        else

        {

            btnChangeCloth.GetComponent<Badge>().SetType(Badge.BadgeType.Close, new Vector2(0, 0), false);

        }

    }



    private void PlayHeartEffect()
    {

        // Taps stay blocked for one second. Invoke calls by method name, so renaming
        // PlayEffectFinish would silently leave taps blocked.
        canClick = false;

        MallShowKalinaLoveItem.Instance.PlayFavorHeartAnim();

        Invoke("PlayEffectFinish", 1f);
    }

    /// <summary>
    /// The shared end point for both effects: it resets the love item's visuals and unblocks taps.
    /// </summary>
    public void PlayEffectFinish()

    {

        MallShowKalinaLoveItem.Instance.PlayEffectFinish();

        canClick = true;

    }



    private void PlayEffectVoice()
    {
        NDebug.Log("升级音效", "");
    }



    public void PlayLevelUpEffect()

    {

        canClick = false;

        MallShowKalinaLoveItem.Instance.PlayFavorLevelUpAnim();

        Invoke("PlayEffectFinish", 1f);

    }



    public void OnClickChangeCloth()

    {

        ShowBadge(false);

        _tBaseUIInstanceDynamic<KalinaDetailController>.Open("UGUIPrefabs/Adjutant/KalinaDetail");

        // The detail panel is opened first so that its Instance exists when Init is called on it.
        _tBaseUIInstance<KalinaDetailController>.Instance.Init(GameData.listNpcInfo.GetDataById(currentNPC.id));



    }



    public void ShowDialog(bool show)

    {

        goDialogBox.SetActive(show);

        goDialogMask.gameObject.SetActive(show);

    }



    #endregion





}

/*
 * Shows a pop-up on the scene's "Canvas" for a newly obtained piece of equipment: a back card
 * spins in, particles burst, and the item's name, introduction and equipment label appear. A
 * callback runs when the pop-up is finally closed. Instance builds the pop-up from a prefab on
 * first access, and OnDestroy clears that reference, so the next access builds a fresh pop-up.
 * PlayGetEquipAnim fills the texts and starts the card coroutine. Close works in two steps: the
 * first call jumps every tween to its end and shows the final layout, and the next call runs the
 * callback and destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GetEquipItem : MonoBehaviour
{
    public Image moniCard;
    public Image zeZhao;
    public Image dieJia;

    public ParticleSystem particel1;
    public ParticleSystem particle2;
    public ParticleSystem num;
    public Transform Lines;         //2层旋转画布Transform
    public Image topLine;           //顶层旋转画布
    public Image buttomLine;        //底层旋转画布

    public Transform equipFrame;
    public Transform dialog;
    /// <summary>
    /// Set by SkipShowFinal and cleared by PlayGetEquipAnim; PlayMONiAnim checks it after each wait
    /// and PlayExplore checks it on entry.
    /// </summary>
    private bool skip;

    // 对话
    public GameObject objDialogue;
    // 对话名称
    public Text textDialogueName;
    // 对话文本
    public Text textDialogue;
    // 对话附加动画
    public TweenText textDialogueShow;
    public GameObject goLight;
    public TweenRotate textlight1R;
    public TweenScale textlight1S;
    public TweenFade textlight1F;
    public TweenScale textlight2S;
    public TweenFade textlight2F;
    public TweenScale textlight3S;
    public TweenFade textlight3F;
    public TweenColor BlockColor;
    public TweenScale tweenCardScale;
    public TweenFade tweenCardFade;
    // 外圈
    public TweenFade tweenCircleAlpha;
    public TweenScale tweenCircleScale;

    // 卡片展示DialogueItem
    public Transform picHolder;
    // 卡片反面
    public Transform picBlackHolder;
    public Animator animatorControl;
    public GameObject goBackCard;
    // 关闭主按钮
    public Button MainButton;
    // 回调方法
    public System.Action action;
    /// <summary>
    /// Stays false until CanClose or the first Close call, and decides whether Close finishes the
    /// animation or closes the pop-up.
    /// </summary>
    private bool boolCanClose = false;
    GunInfo guninfo;
    public Image imageTopLine;
    public Image imageDownLine;
    private static GetEquipItem instance;
    public static GetEquipItem Instance
    {
        get
        {
            if (instance == null)
            {
                // Needs a prefab at this ResManager path that carries a GetEquipItem component,
                // plus an active object named "Canvas". SetParent with false keeps the prefab's
                // local layout, and the pop-up is then centred at unit scale.
                instance = UnityEngine.Object.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Factory/GetNewEquip", ".prefab") as GameObject).GetComponent<GetEquipItem>();
                instance.transform.SetParent(GameObject.Find("Canvas").transform, false);
                instance.transform.localPosition = Vector3.zero;
                instance.transform.localScale = Vector3.one;
            }
            return instance;
        }
    }

    void Start()
    {
    }
    /// <summary>
    /// Flipped on each PlayTopButtonLineAnim run so that successive sweeps alternate.
    /// </summary>
    bool direction = true;  //上下线条的移动方向

    /// <summary>
    /// 创建装备
    /// </summary>
    /// <param name="equip"></param>
    public void PlayGetEquipAnim(Equip equip =null,System.Action action = null)
    {
        // A null argument keeps any callback stored earlier, so Close still runs it.
        if (action != null)
        {
            this.action = action;
        }

        // The factor is applied to the particles' current size on every call, so two calls in the
        // Battle scene leave them at 0.33 × 0.33 ≈ 0.11 of their prefab size.
        if(Application.loadedLevelName == "Battle")
        {
            particel1.startSize *= 0.33f;
            particle2.startSize *= 0.33f;
            num.startSize *= 0.33f;
        }

        skip = false;
        gameObject.SetActive(true);
        equipFrame.gameObject.SetActive(false);

        moniCard.gameObject.SetActive(false);



        // equip must not be null despite its default, because its info is read here. The rank
        // colour is given alpha 0 so dieJia starts invisible; CheckColor later raises it to 0.3.
        Color32 rankcolor = ColorData.EquipRankColor(equip.info.rank);
        dieJia.color = new Color32(rankcolor.r, rankcolor.g, rankcolor.b, 0);

        //对话背景==========
        dialog.gameObject.SetActive(false);
        dialog.transform.Find("Name").GetComponent<Text>().text = equip.info.name.ToString();
        dialog.transform.Find("Dialogue").GetComponent<Text>().text = equip.info.introduction.ToString();
        equipFrame.GetComponent<CommonEquipmentListLabelController>().Init(equip);

        num.gameObject.SetActive(true);
        transform.Find("Circle").gameObject.SetActive(false);
        StartCoroutine(ShowCardEffect());
    }

    private IEnumerator ShowCardEffect()
    {
        for (int i = 0; i < 2; i++)
        {
            // Each yield of 0 waits one frame, so the card animation starts two frames after
            // PlayGetEquipAnim.
            yield return 0;
        }
        CommonAudioController.PlayUI(AudioUI.UI_BarInsert);
        goBackCard.SetActive(true);
        goBackCard.transform.localRotation = Quaternion.Euler(0, 0, 0);
        // FastBeyond360 makes the back card turn through the full 720 degrees, two whole spins,
        // instead of taking the shortest way to a rotation equal to its start.
        goBackCard.transform.DOLocalRotate(new Vector3(0, 720, 0), 1.0666f, RotateMode.FastBeyond360).SetEase(Ease.InQuad).Play();
        CommonAudioController.PlayUI(AudioUI.UI_CardRotate);
        tweenCardFade.Play();
        tweenCardScale.Play();
    }

    private void SkipShowFinal()
    {
        if (skip)
        {
            return;
        }
        NDebug.Log("跳过动画");
        // Setting the flag makes later calls return at the guard above, and makes PlayMONiAnim and
        // PlayExplore stop at their own checks.
        skip = true;

        particel1.enableEmission = false;
        particle2.enableEmission = false;

        moniCard.gameObject.SetActive(false);

        StopCoroutine(PlayMONiAnim(0f, 0f));

        // Jumps straight to the revealed state: CheckColor starts the equipment bob, and GetEquip
        // adds the tap-to-hide listener.
        CheckColor();

        GetEquip();
    }

    // 头尾部线条牵引特效
    void PlayTopButtonLine()
    {
        StartCoroutine(PlayTopButtonLineAnim());
    }
    IEnumerator PlayTopButtonLineAnim()
    {
        // Each run sweeps the top line's _Control from -3 to 3 and the bottom line's from 3 to -3
        // over 1.5 seconds, and swaps the _Direction signs between runs.
        if (direction)
        {
            direction = false;
            topLine.material.SetFloat("_Direction", -1);
            topLine.material.SetFloat("_Control", -3);

            var toptween = topLine.material.DOFloat(3, "_Control", 1.5f);
            toptween.Play();

            buttomLine.material.SetFloat("_Direction", 1);
            buttomLine.material.SetFloat("_Control", 3);

            var buttontween = buttomLine.material.DOFloat(-3, "_Control", 1.5f);
            buttontween.Play();
        }
        else
        {
            direction = true;
            topLine.material.SetFloat("_Direction", 1);
            topLine.material.SetFloat("_Control", -3);

            var toptween = topLine.material.DOFloat(3, "_Control", 1.5f);
            toptween.Play();

            buttomLine.material.SetFloat("_Direction", -1);
            buttomLine.material.SetFloat("_Control", 3);

            var buttontween = buttomLine.material.DOFloat(-3, "_Control", 1.5f);
            buttontween.Play();
        }
        yield return new WaitForSeconds(2);
        // Instead of looping, the coroutine starts a new copy of itself after 2 seconds, so the
        // sweep repeats for as long as this component keeps running coroutines.
        StartCoroutine(PlayTopButtonLineAnim());
    }

    /// <param name="getCard">第一个二倍速度时间</param>
    /// <param name="lastTime">第二个半程速度时间</param>
    public IEnumerator PlayMONiAnim(float getCard, float lastTime)
    {

        // First phase, over getCard seconds: the card grows from zero to 5×5, rises from the
        // centre to y = 1500 and darkens toward 60% black.
        moniCard.gameObject.SetActive(true);
        zeZhao.color = new Color(1, 1, 1, 0);
        moniCard.transform.localScale = new Vector3(0, 0, 0);
        moniCard.transform.DOScale(new Vector3(5, 5, 1), getCard).SetEase(Ease.InQuad).Play();
        moniCard.transform.localPosition = Vector3.zero;
        moniCard.transform.DOLocalMove(new Vector3(0, 1500, 0), getCard).SetEase(Ease.InQuad).Play();
        moniCard.color = new Color(.5f, .5f, .5f, 0);
        moniCard.DOColor(new Color(0, 0, 0, .6F), getCard).SetEase(Ease.InQuad).Play();
        
        if (skip)
        {
            yield break;
        }
        yield return new WaitForSeconds(getCard);

        if (skip)
        {
            yield break;
        }

        // Second phase, over lastTime seconds: the card is snapped to the end pose of phase one,
        // then eased back with overshoot to unit scale at the centre, and PlayExplore fires when
        // it lands.
        moniCard.transform.localScale = new Vector3(5, 5, 1);
        moniCard.transform.DOScale(new Vector3(1, 1, 1), lastTime).Play();
        moniCard.transform.localPosition = new Vector3(0, 1500, 0);
        moniCard.transform.DOLocalMove(new Vector3(0, 0, 0), lastTime).SetEase(Ease.InOutBack).Play().OnComplete(PlayExplore);
        // 开始缩小！！！
        yield return new WaitForSeconds(2);
        // The 2-second wait does not depend on lastTime, so with lastTime = 3 the fade below
        // starts a second before the card lands.
        if (skip)
        {
            yield break;
        }
        // moniCard turns white over 1.5 s and then calls CheckColor; zeZhao fades in over the same
        // 1.5 s and out over the next 1 s, so GetEquip runs 2.5 s after this line.
        moniCard.DOColor(new Color(1, 1, 1, 1), 1.5f).Play().OnComplete(CheckColor);
        zeZhao.DOColor(new Color(1, 1, 1, 1), 1.5f).Play();
        zeZhao.DOColor(new Color(1, 1, 1, 0), 1f).SetDelay(1.5f).Play().OnComplete(GetEquip);  
    }
    public void PlayExplore()
    {
        if (skip)
        {
            return;
        }
        NDebug.Log("Next");
        //热效果==========
        moniCard.color = new Color(.5f, .5f, .5f, .3f);
        // renderQueue is set on the shared material, so every renderer using that material draws
        // at queue 3200, after the default transparent queue of 3000.
        particel1.GetComponent<Renderer>().sharedMaterial.renderQueue = 3200;
        particel1.enableEmission = true;
        particel1.Emit(150);
        particle2.GetComponent<Renderer>().sharedMaterial.renderQueue = 3200;
        particle2.enableEmission = true;
        particle2.Emit(100);
    }
    public void CheckColor()
    {
        Color color = dieJia.color;
        dieJia.color =  new Color(color.r, color.g, color.b, 0.3f);
        zeZhao.color = new Color(1, 1, 1, 0);
        ShowEquip();
    }
    public void GetEquip() 
    {

        // Each call adds one more Hide listener to the Button on this object; a click destroys the
        // pop-up.
        transform.GetComponent<Button>().onClick.AddListener(Hide);
    }
    //发光效果停止
    bool dirtction = false;
    /// <summary>
    /// Bobs the equipment frame between y = 20 and y = -20, one second per leg. Each tween's
    /// OnComplete calls this method again, and dirtction picks the direction of the next leg.
    /// </summary>
    public void ShowEquip()
    {
        equipFrame.gameObject.SetActive(true);
        moniCard.gameObject.SetActive(false);

        if (dirtction)
        {
            dirtction = false;
            equipFrame.localPosition = new Vector3(0, 20, 0);
            equipFrame.DOLocalMove(new Vector3(0, -20, 0), 1).SetEase(Ease.InOutQuad).Play().OnComplete(ShowEquip); ;
        }
        else
        {
            dirtction = true;
            equipFrame.localPosition = new Vector3(0, -20, 0);
            equipFrame.DOLocalMove(new Vector3(0, 20, 0), 1).SetEase(Ease.InOutQuad).Play().OnComplete(ShowEquip); ;
        }

    }
    void OnDestroy()
    {
        // Clearing the static reference makes the next Instance access build a new pop-up instead
        // of returning this destroyed one.
        instance = null;
        GameData.DequeuePerformance();
    }
    void Hide() 
    {
        Utility.Destroy(gameObject);
        transform.GetComponent<Button>().onClick.RemoveListener(Hide);
    }
    public void Showdialogue()
    {
        objDialogue.SetActive(true);
    }
    public void Showdialoguetext()
    {
    }
    public void BlocktoBlack()
    {
        // The overlay goes to 80% black in 0.1 s, while Blocktowhite and Blocktonone fade it to
        // opaque white or to clear in 0.3 s.
        BlockColor.to = new Color(0, 0, 0, 0.8f);
        BlockColor.duration = 0.1f;
        BlockColor.Play();
    }
    public void Blocktowhite()
    {
        BlockColor.to = new Color(1, 1, 1, 1);
        BlockColor.duration = 0.3f;
        BlockColor.Play();
    }
    public void CanClose()
    {
        boolCanClose = true;
    }
    public void Blocktonone()
    {
        // Puts the pop-up in its final layout: the number particles, lines and back card are
        // hidden, and the card holders, frame and outer circle are shown. The circle is set
        // spinning, the frame ping-pongs between ±20, and the same particle burst as PlayExplore
        // plays.
        num.gameObject.SetActive(false);
        BlockColor.to = new Color(1, 1, 1, 0);
        BlockColor.duration = 0.3f;
        BlockColor.Play();
        imageDownLine.gameObject.SetActive(false);
        imageTopLine.gameObject.SetActive(false);
        picBlackHolder.gameObject.SetActive(true);
        picHolder.gameObject.SetActive(true);
        equipFrame.gameObject.SetActive(true);
        goBackCard.gameObject.SetActive(false);
        transform.Find("Circle").gameObject.SetActive(true);
        UITweenManager.SetZRotate(transform.Find("Circle"), 4);
        UITweenManager.PlayPositionPingPangTween(equipFrame, new Vector3(0, 20, 0), new Vector3(0, -20, 0), 1);
        particel1.GetComponent<Renderer>().sharedMaterial.renderQueue = 3200;
        particel1.enableEmission = true;
        particel1.Emit(150);
        particle2.GetComponent<Renderer>().sharedMaterial.renderQueue = 3200;
        particle2.enableEmission = true;
        particle2.Emit(100);
    }
    public void ShowLight()
    {
        goLight.SetActive(true);
        // Plays the scale and fade tweens of the three light layers together with the get-card
        // sound.
        textlight1S.Play();
        textlight1F.Play();
        textlight2S.Play();
        textlight2F.Play();
        textlight3S.Play();
        textlight3F.Play();
        CommonAudioController.PlayUI(AudioUI.UI_GetCard);
    }
    public void Close()
    {
        // Second step: the sound plays, the stored callback runs once and is cleared so it cannot
        // run again, and the pop-up is destroyed.
        if (boolCanClose)
        {
            CommonAudioController.PlayUI(AudioUI.UI_battle);
            if (action != null)
            {
                action();
                action = null;
            }
            Utility.Destroy(gameObject);
        }
        else
        {
            // First step: the animator is stopped, and DOTween.CompleteAll jumps every running
            // tween in the game to its end value, not only this pop-up's tweens, firing their
            // OnComplete callbacks.
            animatorControl.enabled = false;
            boolCanClose = true;
            DOTween.CompleteAll();
            objDialogue.SetActive(true);
            // A flash: the overlay is set to opaque white and then fades to clear in 0.15 s.
            BlockColor.imageChange.color = new Color(1, 1, 1, 1);
            BlockColor.to = new Color(1, 1, 1, 0);
            BlockColor.duration = 0.15f;
            BlockColor.Play();
            Blocktonone();
            // Invoke looks the method up by name after 0.2 seconds, so renaming Showdialoguetext
            // would stop this call without a compile error.
            Invoke("Showdialoguetext", 0.2f);
            picBlackHolder.gameObject.SetActive(true);
            picHolder.gameObject.SetActive(true);
            CommonAudioController.PlayUI(AudioUI.UI_GetCard2);
        }

    }
    public void ShowEquipLabel()
    {
        // Hides the frame's "Back" child.
        equipFrame.Find("Back").gameObject.SetActive(false);
    }
}

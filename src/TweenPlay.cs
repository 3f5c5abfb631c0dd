/*
 * Drives one DOTween animation of an object's position, rotation, scale, UI size, alpha or color.
 * currentTweenMode picks the property, and the matching from/to fields give the start and end
 * values. currentMode decides the trigger: 激活模式 plays on every enable and kills on disable, 运行模式
 * plays once in Start, and 脚本模式 only snaps to the start value on enable and then waits for
 * DoTween. When a main tween completes, DoTween is sent to every TweenPlay on the objects in
 * playObject, so 脚本模式 components can be chained. GetFromValue and GetToValue capture the current
 * state into the fields.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class TweenPlay : MonoBehaviour
{
    /// <summary>
    /// The numbers are explicit because Unity serializes enum fields by value, so renumbering
    /// changes the mode stored in existing scenes and prefabs. Modes 0 to 3 read fromOne/toOne,
    /// SizeData reads fromTwo/toTwo, Color reads fromColor/toColor, and the rest read
    /// fromThree/toThree.
    /// </summary>
    public enum TweenMode
    {
        PositionXLocal = 0, 
        PositionYLocal = 1, 
        PositionZLocal = 2, 
        Alpha = 3,
        SizeData = 10,
        Rotation = 20,
        PositionLocal = 21,
        PositionWorld = 22,
        Scale = 23,
        Color = 30
    }

    /// <summary>
    /// Serialized by index, so reordering changes saved choices: the first plays on each enable,
    /// the second in Start, and the third only through DoTween.
    /// </summary>
    public enum playMode
    {
        激活模式, 
        运行模式, 
        脚本模式
    }

    private void Awake()
    {
    }

    /// <summary>
    /// In 脚本模式, enabling only snaps the target to its from value, so the object shows its start
    /// state until DoTween is called. 运行模式 does nothing here and waits for Start.
    /// </summary>
    private void OnEnable()
    {
        if (this.currentMode == playMode.激活模式)
        {
            PlayTween();
        }
        else if (this.currentMode == playMode.脚本模式)
        {
            SetFromValue();
        }
    }

    /// <summary>
    /// Only 激活模式 kills on disable, which pairs with OnEnable so re-enabling restarts from the from
    /// value. Tweens started in the other modes are left running.
    /// </summary>
    private void OnDisable()
    {
        if (currentMode == playMode.激活模式)
        {
            KillTweens();
        }
    }

    /// <summary>
    /// DOKill(false) stops tweens without jumping them to their end, so targets stay wherever the
    /// animation had reached. Transform, Image and Text are the targets PlayTween uses. The
    /// RectTransform tweens are covered by the transform call, since for UI objects both refer to
    /// the same component. Children, inactive ones included, are killed only when useChild is set,
    /// matching the children PlayTween animates.
    /// </summary>
    private void KillTweens()
    {
        transform.DOKill(false);
        Image img = GetComponent<Image>();
        if (img != null) img.DOKill(false);
        Text txt = GetComponent<Text>();
        if (txt != null) txt.DOKill(false);
        if (useChild)
        {
            foreach (Image child in transform.GetComponentsInChildren<Image>(true)) child.DOKill(false);
            foreach (Text child in transform.GetComponentsInChildren<Text>(true)) child.DOKill(false);
        }
    }

    /// <summary>
    /// Start runs once per component lifetime, so 运行模式 plays only the first time the object becomes
    /// active, unlike 激活模式.
    /// </summary>
    private void Start()
    {
        if (this.currentMode == playMode.运行模式)
        {
            PlayTween();
        }
    }

    /// <summary>
    /// Skipped when this component is disabled or its object inactive. Every TweenPlay on each
    /// listed object receives DoTween, but only those in 脚本模式 react.
    /// </summary>
    private void TriggerAnim()
    {
        if(!isActiveAndEnabled)
        {
            return;
        }
        for(var i =0; i < playObject.Count; i++)
        {
            TweenPlay[] tweens = playObject[i].GetComponents<TweenPlay>();
            for(var j =0; j <tweens.Length; j++)
            {
                tweens[j].DoTween();
            }
        }
    }
    /// <summary>
    /// Runs when a main-object tween starts; the child tweens made under useChild never call it.
    /// </summary>
    private void StartTweenHandle()
    {
        if (StartHandle != null)
        {
            StartHandle();
        }

    }
    /// <summary>
    /// Chained objects are triggered before EndHandle runs. In Alpha and Color modes, when both an
    /// Image and a Text exist, each of the two tweens registers this hook, so it runs once per
    /// tween. With loopTime -1 OnComplete never fires, so nothing is chained.
    /// </summary>
    private void EndTweenHandle()
    {
        TriggerAnim();
        if (EndHandle != null)
        {
            EndHandle();
        }
    }

    /// <summary>
    /// Calls in modes other than 脚本模式 are ignored. StopAllCoroutines cancels a PlayTweenDelay still
    /// waiting for its frame, and KillTweens stops a running tween, so a repeated call restarts the
    /// animation instead of stacking a second one.
    /// </summary>
    public void DoTween()
    {
        if (currentMode == playMode.脚本模式)
        {
            StopAllCoroutines();
            KillTweens();
            StartCoroutine(PlayTweenDelay());
        }
    }

    /// <summary>
    /// Applies the start state at once and creates the tween one frame later. PlayTween writes the
    /// same from value again before tweening, so the wait only delays the start.
    /// </summary>
    IEnumerator PlayTweenDelay()
    {
        SetFromValue();
        yield return null;
        PlayTween();
    }

    /// <summary>
    /// Each case writes the from value to the target first, then tweens to the to value with the
    /// shared delay, loop and ease settings, so every play starts from the configured state rather
    /// than the current one. A missing component skips its case silently: SizeData without a
    /// RectTransform, and Alpha or Color without an Image or Text.
    /// </summary>
    void PlayTween()
    {
        RectTransform rect = GetComponent<RectTransform>();
        Image img = GetComponent<Image>();
        Text txt = GetComponent<Text>();
        switch (currentTweenMode)
        {
            case TweenMode.PositionXLocal:
                this.transform.localPosition = new Vector3(fromOne, this.transform.localPosition.y, this.transform.localPosition.z);
                transform.DOLocalMoveX(toOne, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                break;
            case TweenMode.PositionYLocal:
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, fromOne, this.transform.localPosition.z);
                transform.DOLocalMoveY(toOne, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                break;
            case TweenMode.PositionZLocal:
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, fromOne);
                transform.DOLocalMoveZ(toOne, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                break;
            // Only alpha is set and tweened; the RGB channels keep whatever the components already
            // hold.
            case TweenMode.Alpha:
                if (img != null)
                {
                    Color imgColor = img.color;
                    img.color = new Color(imgColor.r, imgColor.g, imgColor.b, fromOne);
                    img.DOFade(toOne, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                }
                if (txt != null)
                {
                    Color txtColor = txt.color;
                    txt.color = new Color(txtColor.r, txtColor.g, txtColor.b, fromOne);
                    txt.DOFade(toOne, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                }
                // With useChild, every Image and Text below the object, including inactive ones,
                // fades as well, but these tweens carry no start or complete callbacks.
                if(useChild)
                {
                    Image[] imgs = transform.GetComponentsInChildren<Image>(true);
                    for (var i = 0; i < imgs.Length; i++)
                    {
                        Color imgColor = imgs[i].color;
                        imgs[i].color = new Color(imgColor.r, imgColor.g, imgColor.b, fromOne);
                        imgs[i].DOFade(toOne, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play();
                    }

                    Text[] txts = transform.GetComponentsInChildren<Text>(true);
                    for (var i = 0; i < txts.Length; i++)
                    {
                        Color txtColor = txts[i].color;
                        txts[i].color = new Color(txtColor.r, txtColor.g, txtColor.b, fromOne);
                        txts[i].DOFade(toOne, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play();
                    }
                }
                break;
            case TweenMode.SizeData:
                if (rect != null)
                {
                    rect.sizeDelta = fromTwo;
                    rect.DOSizeDelta(toTwo, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                }
                break;
            case TweenMode.PositionWorld:
                transform.position = fromThree;
                transform.DOMove(toThree, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                break;
            // UI objects move by anchoredPosition3D, which is relative to their anchors, and other
            // objects move by localPosition. So fromThree and toThree mean different things
            // depending on whether a RectTransform is present.
            case TweenMode.PositionLocal:
                if (rect != null)
                {
                    rect.anchoredPosition3D = fromThree;
                    rect.DOAnchorPos3D(toThree, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                }
                else
                {
                    transform.localPosition = fromThree;
                    transform.DOLocalMove(toThree, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                }
                break;
            // Uses world rotation in Euler degrees. DORotate's default mode takes the shortest
            // path, so going from (0,0,0) to (0,0,270) turns -90 degrees on z rather than +270.
            case TweenMode.Rotation:
                transform.rotation = Quaternion.Euler(fromThree.x, fromThree.y, fromThree.z);
                transform.DORotate(toThree, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                break;
            case TweenMode.Scale:
                transform.localScale = fromThree;
                transform.DOScale(toThree, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                break;
            case TweenMode.Color:
                if (img != null)
                {
                    img.color = fromColor;
                    img.DOColor(toColor, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                }
                if (txt != null)
                {
                    txt.color = fromColor;
                    txt.DOColor(toColor, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play().OnStart(StartTweenHandle).OnComplete(EndTweenHandle);
                }
                if (useChild)
                {
                    Image[] imgs = transform.GetComponentsInChildren<Image>(true);
                    for (var i = 0; i < imgs.Length; i++)
                    {
                        imgs[i].color = fromColor;
                        imgs[i].DOColor(toColor, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play();
                    }
                    Text[] txts = transform.GetComponentsInChildren<Text>(true);
                    for (var i = 0; i < txts.Length; i++)
                    {
                        txts[i].color = fromColor;
                        txts[i].DOColor(toColor, duration).SetDelay(delay).SetLoops(loopTime, loopType).SetEase(easeType).Play();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Copies the current state into the from field that currentTweenMode uses, overwriting the
    /// configured value and leaving the other fields untouched. In Alpha or Color mode with both an
    /// Image and a Text, the Text is read last, so its value wins. Without the needed component,
    /// such as SizeData with no RectTransform, the field keeps its old value.
    /// </summary>
    public void GetFromValue()
    {
        RectTransform rect = GetComponent<RectTransform>();
        Image img = GetComponent<Image>();
        Text txt = GetComponent<Text>();
        switch (currentTweenMode)
        {
            case TweenMode.PositionXLocal:
                fromOne = transform.localPosition.x;
                break;
            case TweenMode.PositionYLocal:
                fromOne = transform.localPosition.y;
                break;
            case TweenMode.PositionZLocal:
                fromOne = transform.localPosition.z;
                break;
            case TweenMode.Alpha:
                if (img != null)
                {
                    fromOne = img.color.a;
                }
                if (txt != null)
                {
                    fromOne = txt.color.a;
                }
                break;
            case TweenMode.SizeData:
                if (rect != null)
                {
                    fromTwo = rect.sizeDelta;
                }
                break;
            case TweenMode.PositionWorld:
                fromThree = transform.position;
                break;
            case TweenMode.PositionLocal:
                if (rect != null)
                {
                    NDebug.Log(rect.anchoredPosition3D);
                }
                NDebug.Log(transform.localPosition);
                // Picks the same position space PlayTween uses for this mode, so a captured value
                // replays in place.
                if (rect != null)
                {
                    fromThree = rect.anchoredPosition3D;
                }
                else
                {
                    fromThree = transform.localPosition;
                }
                break;
            case TweenMode.Rotation:
                // eulerAngles comes back in the 0 to 360 range, so a rotation of -90 is stored as
                // 270. Quaternion.Euler rebuilds the same rotation from it later.
                fromThree = transform.rotation.eulerAngles;
                break;
            case TweenMode.Scale:
                fromThree = transform.localScale;
                break;
            case TweenMode.Color:
                if (img != null)
                {
                    fromColor = img.color;
                }
                if (txt != null)
                {
                    fromColor = txt.color;
                }
                break;
        }
    }

    /// <summary>
    /// Mirror of GetFromValue for the to fields, with the same Text-over-Image order and the same
    /// behaviour when a component is missing.
    /// </summary>
    public void GetToValue()
    {
        RectTransform rect = GetComponent<RectTransform>();
        Image img = GetComponent<Image>();
        Text txt = GetComponent<Text>();
        switch (currentTweenMode)
        {
            case TweenMode.PositionXLocal:
                toOne = transform.localPosition.x;
                break;
            case TweenMode.PositionYLocal:
                toOne = transform.localPosition.y;
                break;
            case TweenMode.PositionZLocal:
                toOne = transform.localPosition.z;
                break;
            case TweenMode.Alpha:
                if (img != null)
                {
                    toOne = img.color.a;
                }
                if (txt != null)
                {
                    toOne = txt.color.a;
                }
                break;
            case TweenMode.SizeData:
                if (rect != null)
                {
                    toTwo = rect.sizeDelta;
                }
                break;
            case TweenMode.PositionWorld:
                toThree = transform.position;
                break;
            case TweenMode.PositionLocal:
                if (rect != null)
                {
                    toThree = rect.anchoredPosition3D;
                }
                else
                {
                    toThree = transform.localPosition;
                }
                break;
            case TweenMode.Rotation:
                toThree = transform.rotation.eulerAngles;
                break;
                
            case TweenMode.Scale:
                toThree = transform.localScale;
                break;
            case TweenMode.Color:
                if (img != null)
                {
                    toColor = img.color;
                }
                if (txt != null)
                {
                    toColor = txt.color;
                }
                break;
        }
    }

    /// <summary>
    /// Applies the from value without animating and without touching tweens already running.
    /// OnEnable in 脚本模式 and PlayTweenDelay call it. In Alpha and Color modes with useChild,
    /// descendants are set too, as in PlayTween.
    /// </summary>
    public void SetFromValue()
    {
        RectTransform rect = GetComponent<RectTransform>();
        Image img = GetComponent<Image>();
        Text txt = GetComponent<Text>();
        switch (currentTweenMode)
        {
            case TweenMode.PositionXLocal:
                this.transform.localPosition = new Vector3(fromOne, this.transform.localPosition.y, this.transform.localPosition.z);
                break;
            case TweenMode.PositionYLocal:
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, fromOne, this.transform.localPosition.z);
                break;
            case TweenMode.PositionZLocal:
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, fromOne);
                break;
            case TweenMode.Alpha:
                if (img != null)
                {
                    Color color = img.color;
                    img.color = new Color(color.r, color.g, color.b, fromOne);
                }
                if (txt != null)
                {
                    Color color = txt.color;
                    txt.color = new Color(color.r, color.g, color.b, fromOne);
                }
                if (useChild)
                {
                    Image[] imgs = transform.GetComponentsInChildren<Image>(true);
                    for (var i = 0; i < imgs.Length; i++)
                    {
                        Color color = imgs[i].color;
                        imgs[i].color = new Color(color.r, color.g, color.b, fromOne);
                    }
                    Text[] txts = transform.GetComponentsInChildren<Text>(true);
                    for (var i = 0; i < txts.Length; i++)
                    {
                        Color color = txts[i].color;
                        txts[i].color = new Color(color.r, color.g, color.b, fromOne);
                    }
                }
                break;
            case TweenMode.SizeData:
                if (rect != null)
                {
                    rect.sizeDelta = fromTwo;
                }
                break;
            case TweenMode.PositionWorld:
                transform.position = fromThree;
                break;
            case TweenMode.PositionLocal:
                if (rect != null)
                {
                    rect.anchoredPosition3D = fromThree;
                }
                else
                {
                    transform.localPosition = fromThree;
                }
                break;
            case TweenMode.Rotation:
                transform.rotation = Quaternion.Euler(fromThree.x, fromThree.y, fromThree.z);
                break;
            case TweenMode.Scale:
                transform.localScale = fromThree;
                break;
            case TweenMode.Color:
                if (img != null)
                {
                    img.color = fromColor;
                }
                if (txt != null)
                {
                    txt.color = fromColor;
                }
                if (useChild)
                {
                    Image[] imgs = transform.GetComponentsInChildren<Image>(true);
                    for (var i = 0; i < imgs.Length; i++)
                    {
                        imgs[i].color = fromColor;
                    }
                    Text[] txts = transform.GetComponentsInChildren<Text>(true);
                    for (var i = 0; i < txts.Length; i++)
                    {
                        txts[i].color = fromColor;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Chooses when the tween starts; see OnEnable, OnDisable, Start and DoTween.
    /// </summary>
    public playMode currentMode;
    public float delay;
    public float duration = 1f;
    /// <summary>
    /// Passed to SetLoops together with loopType; -1 repeats forever.
    /// </summary>
    public int loopTime = 1;
    public LoopType loopType;
    /// <summary>
    /// A single coordinate for PositionXLocal, PositionYLocal and PositionZLocal, or an alpha from
    /// 0 to 1 for Alpha.
    /// </summary>
    public float fromOne = 0;
    public float toOne = 1f;
    /// <summary>
    /// sizeDelta values for SizeData; they are applied only when a RectTransform exists.
    /// </summary>
    public Vector2 fromTwo = Vector2.zero;
    public Vector2 toTwo = Vector2.one;
    /// <summary>
    /// Euler degrees for Rotation; anchoredPosition3D or localPosition for PositionLocal; world
    /// position for PositionWorld.
    /// </summary>
    public Vector3 fromThree = Vector3.zero;
    public Vector3 toThree = Vector3.one;
    /// <summary>
    /// Both default to white, so Color mode shows no change until they are set.
    /// </summary>
    public Color fromColor = Color.white;
    public Color toColor = Color.white;
    public TweenMode currentTweenMode;
    public int ChooseMode = 0;
    public Ease easeType;


    /// <summary>
    /// Extends Alpha and Color to every Image and Text below this object, inactive ones included,
    /// for playing, killing and SetFromValue.
    /// </summary>
    public bool useChild = false;
    public GameObject addObject;
    /// <summary>
    /// Objects whose TweenPlay components receive DoTween when a main tween completes.
    /// </summary>
    public List<GameObject> playObject = new List<GameObject>();
    /// <summary>
    /// Invoked when main tweens start and complete. Unity does not serialize delegates, so these
    /// must be assigned from code.
    /// </summary>
    public Action StartHandle;
    public Action EndHandle;
}

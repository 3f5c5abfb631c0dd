/*
 * Drives a draggable floating bar for a live broadcast. RequestStartLive spawns the bar's canvas
 * from a prefab once LiveBroadcastController reports success, and the bar then wires its buttons
 * in Start and runs a once-per-second elapsed-time display. Pause, mic and camera buttons flip
 * local state and forward it to the controller, and stop resets the timer and destroys the canvas
 * from the stop callback. Dragging and clicking the main button re-clamp the position and restore
 * full opacity, after which Update dims the bar after 60 frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using UnityEngine.EventSystems;

/// <summary>
/// Because of ExecuteInEditMode, Start and Update also run in the editor outside play mode.
/// </summary>
[ExecuteInEditMode]
public class LiveFloatingBarController : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public Button buttonMain;
    public Button buttonPause;
    public Button buttonMic;
    public Button buttonCamera;
    public Button buttonStop;
    public GameObject goMicOff;
    public GameObject goCameraOff;
    public CanvasGroup canvasGroup;
    public GameObject goSubButton;
    public int fadeCount = 60;

    public Transform transformParent;

    public int tickCount=0;
    public Text textTick;
    public bool isPaused = false;
    Coroutine coroutineTick;

    /// <summary>
    /// Holds the live canvas so a new start replaces it rather than stacking a second one.
    /// </summary>
    static GameObject goInstance = null;

    public static void RequestStartLive()
    {
        LiveBroadcastController.instance.StartBroadcast((error) =>
        {
            // A null or empty error means success; on failure nothing is created.
            if (string.IsNullOrEmpty(error))
            {
                if (goInstance != null)
                {
                    Destroy(goInstance);
                }

                goInstance = Instantiate(Resources.Load("UGUIPrefabs/Live/LiveCanvas")) as GameObject;
                DontDestroyOnLoad(goInstance);
            }

        });
    }

    public void ResetTick()
    {
        tickCount = 0;
        Tick();
        if (coroutineTick!=null)
            StopCoroutine(coroutineTick);
    }

    public void StartTick()
    {
        coroutineTick = StartCoroutine(Tick());
    }

    public void PauseTick()
    {
        if (coroutineTick != null)
            StopCoroutine(coroutineTick);
    }

    /// <summary>
    /// Formats tickCount as two-digit minutes and seconds, then increments it and waits one second.
    /// For example, 125 gives 2 and 5, shown as 02:05, and 6000 or more shows three minute digits.
    /// </summary>
    IEnumerator Tick()
    {
        while (true)
        {
            string strMinues = (tickCount / 60).ToString();
            string strSeconds = (tickCount % 60).ToString();
            strMinues = strMinues.Length > 1 ? strMinues : "0" + strMinues;
            strSeconds = strSeconds.Length > 1 ? strSeconds : "0" + strSeconds;
            textTick.text = string.Format("{0}:{1}", strMinues, strSeconds);
            tickCount++;
            yield return new WaitForSeconds(1);
        }
    }

    void OnClickMain()
    {
        goSubButton.SetActive(!goSubButton.activeSelf);
        UpdatePostion();
    }

    #region Functional Buttons

    void OnClickPause()
    {
        // The flag still holds the old state here: true means the timer was stopped, so it
        // restarts.
        if (isPaused)
            StartTick();
        else
            PauseTick();
        isPaused = !isPaused;
        LiveBroadcastController.instance.PauseBroadcast();
    }
    void OnClickMic()
    {
        micOn = !micOn;
        LiveBroadcastController.instance.isMicrophoneEnabled = micOn;
    }
    void OnClickCamera()
    {
        cameraOn = !cameraOn;
        LiveBroadcastController.instance.isCameraEnabled = cameraOn;
    }

    void OnClickStop()
    {
        ResetTick();
        LiveBroadcastController.instance.StopBroadcast((error) =>
        {
            Destroy(transform.parent.gameObject);
        });
    }

    /// <summary>
    /// Mic state lives in the off indicator: on means goMicOff is inactive, so setting it also
    /// updates the icon.
    /// </summary>
    public bool micOn { get { return !goMicOff.activeSelf; } set { goMicOff.SetActive(!value); } }
    public bool cameraOn { get { return !goCameraOff.activeSelf; } set { goCameraOff.SetActive(!value); } }
    #endregion

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        UpdatePostion();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        UpdatePostion();
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.localPosition = MyMonoBehaviour.pointerScreenPosition;
        UpdatePostion();
    }

    void Start()
    {
        // Keeps the parent canvas across scene loads; OnClickStop is what destroys it.
        DontDestroyOnLoad(transform.parent.gameObject);

        buttonMain.onClick.AddListener(OnClickMain);
        buttonPause.onClick.AddListener(OnClickPause);
        buttonMic.onClick.AddListener(OnClickMic);
        buttonCamera.onClick.AddListener(OnClickCamera);
        buttonStop.onClick.AddListener(OnClickStop);

        UpdatePostion();
        StartTick();
    }

    void Update()
    {
        if (fadeCount > 0)
        {
            fadeCount--;
            // Dims only when the sub buttons are hidden; reaching zero stops the countdown until
            // UpdatePostion resets it.
            if (fadeCount == 0 && !goSubButton.activeSelf)
            {
                canvasGroup.alpha = 0.5f;
            }
        }
    }

    private void UpdatePostion()
    {
        // Clamps the parent's x to the range -900 to 400 and fixes its y at half of
        // MyMonoBehaviour.ScreenHeight; z becomes 0 from the two-argument Vector3.
        transformParent.localPosition = new Vector3(Mathf.Clamp(transformParent.localPosition.x, -900f, 400f), MyMonoBehaviour.ScreenHeight / 2f);
        fadeCount = 60;
        canvasGroup.alpha = 1;
    }
}

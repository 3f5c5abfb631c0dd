/*
 * Runs a loading screen when type is 1. The screen survives scene changes and shows a random tip.
 * After two half-second delays it shows the circle and starts an async scene load. Update waits
 * for the load to finish while the static allow flag is true. It then hides the circle, waits
 * openGateTime, plays the gate-open animation and destroys itself a second later. The static
 * isGateOn flag stays true from Start until that destruction.
 */
using UnityEngine;
using UnityEngine.UI;


public class CommonLoadController : MonoBehaviour {
    public GameObject circle;
    public GameObject gate;
    public Animator animator;
    public string sceneName;
    public Text textTips;
    public int type;
    public TextAsset textAsset;
    string[] arrTips;
    public static bool isGateOn=false;
    public static bool allow=true;
    
    private AsyncOperation operationLoad;
    /// <summary>
    /// 关闭动画持续时间
    /// </summary>
    public float closeCircleTime;
    /// <summary>
    /// 打开门的动画持续时间
    /// </summary>
    public float openGateTime;

    public void Start()
    {
        if (type == 1)
        {
            Time.timeScale = 1;
            isGateOn = true;
            DontDestroyOnLoad(this.gameObject);

            if (textAsset != null)
            {
                // Tips are one per CRLF-separated line. Random.Range with ints excludes the upper
                // bound, so 5 lines give an index from 0 to 4.
                arrTips = textAsset.text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
                textTips.text = arrTips[UnityEngine.Random.Range(0, arrTips.Length)];
            }
            else
            {
                textTips.text = ResManager.tips[UnityEngine.Random.Range(0, ResManager.tips.Count)];
            }
            CommonController.Invoke(ShowTipsCircle, 0.5F,this,true);
            CommonAudioController.PlayUI(AudioUI.UI_CloseDoor);

            GetComponent<Canvas>().worldCamera = Camera.main;

            //播放语音
            CommonAudioController.PlayCharacterVoice(null, VoiceType._ATTACK_, true);

            ResManager.ResClean();
        }
    }

    public void ShowTipsCircle(){
        circle.SetActive(true);
        CommonController.Invoke(StartLoading,0.5F,this,true);
    }

    public void StartLoading()
    {
        // With an empty sceneName no load starts, so operationLoad stays null and Update never
        // closes the circle.
        if (sceneName != string.Empty)
        {
            operationLoad = ResCenter.instance.LoadSceneAsync(sceneName, false);
            GF.LSharp.LSUIMgr.Instance.CloseAllUI();
        }
    }

    void Update() {
        // Fires once, because CloseTipsCircle deactivates the circle. While the static allow flag
        // is false, the screen stays up after loading completes.
        if (type == 1 && operationLoad != null && operationLoad.isDone && circle.activeSelf && allow)
        {
            CloseTipsCircle();
        }
    }
    void OnLevelWasLoaded()
    {
        // Re-binds the canvas camera after each scene load, because this object persists across
        // scenes.
        GetComponent<Canvas>().worldCamera = Camera.main;
    }

    public void CloseTipsCircle()
    {
        circle.SetActive(false);
        CommonController.Invoke(GateOpen,openGateTime,this,true);
    }

    public void GateOpen()
    {
        CommonAudioController.PlayUI(AudioUI.UI_OpenDoor);
        animator.Play("GateOpen");
        CommonController.Invoke(DestorySelf,1.0F,this,true);
    }

    public void DestorySelf()
    {
        if (isGateOn)
        {
            isGateOn = false;
        }
        this.gameObject.Destroy();
    }
}

/*
 * Plays a scripted wedding cutscene for a gun as a chain of animator clips, typed dialogue and
 * timed sounds. Each step starts coroutines whose completion callbacks start the next step. Init
 * loads the art and calls PlayFirst; the chain continues through ShowDialog, ShowClip,
 * ShowWeddingDialog, ShowEnvelope, ShowSecond, ShowTitle and FinalShow. The wedding lines come
 * from the character's "Wedding" dialog: DialogAnalysis splits them into weddingtexs and
 * lastTimes, and PlayWeddingDialog types them out. FinalShow hides everything, restores the
 * previous BGM when recall is set, and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GF.Battle;
using DG.Tweening;

public class WeddingPlay : MonoBehaviour {

    public GameObject luozi;
    public GameObject envelope;
    public GameObject showPic;
    public GameObject flower;
    public GameObject bird;
    public GameObject bg;
    public GameObject pic;
    public GameObject dialog;
    public Transform bright;
    public Transform finalBright;
    //字幕文本
    private string[] firstdialog = new string[] {
        "她在等待着你......为一段漫长的旅程划上美好的句点。",
        "你心怀忐忑地站在她面前......而她即将做出自己的回应..."
    };
    /// <summary>
    /// Filled together by DialogAnalysis, so index i of weddingtexs and lastTimes describe the same
    /// line. A time of 0 means the line has no timing.
    /// </summary>
    public List<string> weddingtexs = new List<string>();
    public List<float> lastTimes = new List<float>();
    /// <summary>
    /// Captured in Init before PlayFirst changes the BGM. FinalShow plays it again only when recall
    /// is true.
    /// </summary>
    private AudioBGM lastBGM;

    private Gun gun;
    private bool recall = false;
    private int currentSelectSkinId;
    public static WeddingPlay inst;
	/// <summary>
	/// Lazily instantiates the WeddingPlay prefab on first access and points its canvas at the main
	/// camera.
	/// </summary>
	public static WeddingPlay Instance{
		get{
			if (inst == null) {
				inst = Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/GunState/WeddingPlay", ".prefab", null)).GetComponent<WeddingPlay>();	
				inst.GetComponent<Canvas>().worldCamera = Camera.main;
			}
			return inst;
		}
	}
    /// <summary>
    /// Stores the gun, skin and recall flag, loads the gun picture, then starts the chain. Callers
    /// should use Instance so the prefab exists first.
    /// </summary>
    public void Init(Gun gun, int currentSelectSkinId, bool recall = false)
    {
        lastBGM = CommonAudioController.CurrentBGM;
        this.gun = gun;
        this.currentSelectSkinId = currentSelectSkinId;
        this.recall = recall;
        UITweenManager.SetZRotate(dialog.transform.Find("circle"), 1f);
        LoadGun();
        PlayFirst();
    }

    /// <summary>
    /// Hides every cutscene element. FinalShow calls it again to clear the screen at the end;
    /// finalBright is not among the hidden elements.
    /// </summary>
    void Awake()
    {
        luozi.SetActive(false);
        envelope.SetActive(false);
        showPic.SetActive(false);
        flower.SetActive(false);
        bird.SetActive(false);
        bg.SetActive(false);
        pic.SetActive(false);
        dialog.SetActive(false);
        bright.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }
    void OnDistroy()
    {
        inst = null;
    }

    /// <summary>
    /// Builds the big-picture prefab path. For a gun with code C, skin 3 gives
    /// "Pics/Guns/C_3/C_3_big", and skin 0 gives "Pics/Guns/C/C_big".
    /// </summary>
    void LoadGun()
    {
        StringBuilder path = new StringBuilder();
        path.Append("Pics/Guns/");
        path.Append(gun.info.code);
        if (currentSelectSkinId != 0)
        {
            path.Append("_");
            path.Append(currentSelectSkinId);
        }
        path.Append("/");
        path.Append(gun.info.code);
        if (currentSelectSkinId != 0)
        {
            path.Append("_");
            path.Append(currentSelectSkinId);
        }
        path.Append("_big");
        GameObject prefab = (GameObject)ResManager.GetObjectByPath(path.ToString(), ".prefab", null);

        if (prefab == null)
        {
            NDebug.LogError(path.ToString() + "未正确载入");
            return;
        }
        CommonPicController commonPicController = prefab.GetComponent<CommonPicController>();
        // Passes damaged = false and the scene's own pic Image to the prefab's
        // CommonPicController. The prefab itself is not instantiated here.
        commonPicController.SwitchDamaged(false, pic.GetComponent<Image>());
    }

    /// <summary>
    /// Parses the dialog into segments split by '&gt;', each written as text or text&lt;seconds.
    /// Empty segments are skipped. With no time given, or one that fails float.Parse, a line lasts
    /// its length times the per-character voice time, or 0 when canplay is false.
    /// </summary>
    void DialogAnalysis(string code,bool canplay, float TotalVoiceLength = 0)
    {
        weddingtexs.Clear();
        lastTimes.Clear();
        string lang = CommonAudioController.Instance.GetCharacterDialog(code, "Wedding");
        if (lang == null)
        {
            NDebug.LogError(code + "Wedding台词未找到");
            return;
        }
        // Divides by the full raw string, markup included. For example, a 10 s voice and the
        // dialog "Hi<2>Bye" (8 characters) give 1.25 s per character: "Hi" keeps its own 2 s and
        // "Bye" gets 3 × 1.25 = 3.75 s.
        float eachCharacterVoiceLength = TotalVoiceLength / lang.Length;
        string[] strs = lang.Split('>');
        for (int i = 0; i < strs.Length; i++)
        {
            if (strs[i].Length == 0)
            {
                continue;
            }
            string[] textTime = strs[i].Split('<');
            //如果没有自定义时间
            if (textTime.Length == 1)
            {
                weddingtexs.Add(textTime[0]);
                if (canplay)
                    lastTimes.Add(textTime[0].Length * eachCharacterVoiceLength);
                else
                    lastTimes.Add(0);
                continue;
            }
            //如果有自定义时间
            try
            {
                float showTime = float.Parse(textTime[1]);
                weddingtexs.Add(textTime[0]);
                lastTimes.Add(showTime);
            }
            catch
            {
                weddingtexs.Add(textTime[0]);
                if (canplay)
                    lastTimes.Add(textTime[0].Length * eachCharacterVoiceLength);
                else
                    lastTimes.Add(0);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// First step of the chain: shows the background, flowers and bird. When the background clip
    /// ends, ShowDialog runs.
    /// </summary>
    void PlayFirst()
    {
        showPic.SetActive(true);
        flower.SetActive(true);
        flower.GetComponent<ParticleSystem>().enableEmission = true;
        flower.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;
        bg.SetActive(true);
        Animator animator = bg.GetComponent<Animator>();
        StartCoroutine(PlayAnimator(animator, 0, ShowDialog));
        StartCoroutine(PlayBird(0.7f));
        // Silences the music during the opening animation. ShowDialog switches to the wedding BGM.
        CommonAudioController.PlayBGM(AudioBGM.BGM_Empty);
    }

    void ShowClip()
    {
        pic.SetActive(true);
        UITweenManager.SetFade(pic.transform, 0.0f);
        Animator animator2 = pic.GetComponent<Animator>();
        // When the picture clip ends, ShowWeddingDialog runs. The cut-in sound fires 0.2 s after
        // the clip starts.
        StartCoroutine(PlayAnimator(animator2, 0, ShowWeddingDialog));
        StartCoroutine(DoSomething(0.2f, () =>
        {
            CommonAudioController.PlayUI(AudioUI.UI_Cutin);
        }));
    }

    void ShowDialog()
    {
        dialog.SetActive(true);
        UITweenManager.PlayFadeTweens(dialog.transform, 0, 1, 0.5f, false, null, Ease.Linear);
        UITweenManager.PlayLocalPositionTween(dialog.transform, new Vector3(0, -400, 0), new Vector3(100, -400, 0), 0.5f, null, Ease.Linear);
        System.Action handle = () =>
        {
            UITweenManager.PlayFadeTweens(dialog.transform, 1, 0, 0.5f, false, null, Ease.Linear);
            ShowClip();
        };
        // Types each opening line over 2 s after a 0.5 s delay, then the handler fades the dialog
        // out and moves on to ShowClip.
        StartCoroutine(PlayDialog(firstdialog, 2, 0.5f, handle));
        CommonAudioController.PlayBGM(AudioBGM.BGM_Wedding);
    }
    void ShowWeddingDialog()
    {
        UITweenManager.PlayFadeTweens(dialog.transform, 0, 1, 1f, false, null, Ease.Linear);
        System.Action handle = () =>
        {
            UITweenManager.PlayFadeTweens(dialog.transform, 1, 0, 0.5f, false, null, Ease.Linear);
            StartCoroutine(DoSomething(1.5f, () =>
            {
                ShowEnvelope();
            }));
        };
        // Plays the contract voice first. Its result is then replaced by whether a Japanese voice
        // bundle named "character_" + the lowercased code + "_jpvoice" exists, but only when
        // newResData is loaded.
        bool canplay = CommonAudioController.PlayCharacterVoice(gun.info.code, VoiceType._SOULCONTRACT_, true);
        if (ResCenter.instance.newResData != null)
        {
            canplay = ResCenter.instance.newResData.JPVoiceAssetBundles.Exists(ab =>
            {
                return ab.assetBundleName == "character_" + gun.info.code.ToLower() + "_jpvoice";
            });
        }
        // Passes the voice length to DialogAnalysis so untimed lines are paced to the audio. When
        // canplay is false, every untimed line ends up with time 0, which PlayWeddingDialog turns
        // into 3 s.
        DialogAnalysis(gun.info.code, canplay, CommonAudioController.Instance.CurrentCharacterLength);
        StartCoroutine(PlayWeddingDialog(handle));
    }

    /// <summary>
    /// Plays the envelope clip, with its opening sound at 1.2 s and the ring sound at 2.5 s.
    /// ShowSecond starts at 5 s no matter how long the clip runs.
    /// </summary>
    void ShowEnvelope()
    {
        envelope.SetActive(true);
        Animator animator3 = envelope.GetComponent<Animator>();
        StartCoroutine(PlayAnimator(animator3, 0));
        StartCoroutine(DoSomething(1.2f, () =>
        {
            CommonAudioController.PlayUI(AudioUI.UI_OpenEnvelope);
        }));
        StartCoroutine(DoSomething(2.5f, () =>
        {
            CommonAudioController.PlayUI(AudioUI.UI_Ring);
        }));
        StartCoroutine(DoSomething(5, () =>
        {
            ShowSecond();
        }));
    }

    void ShowSecond()
    {
        showPic.SetActive(true);
        bg.SetActive(true);
        pic.SetActive(true);
        Animator animator4 = showPic.GetComponent<Animator>();
        StartCoroutine(PlayAnimator(animator4, 0, ShowTitle));
    }

    void ShowTitle()
    {
        luozi.SetActive(true);
        Animator animator5 = luozi.GetComponent<Animator>();
        bright.gameObject.SetActive(true);
        UITweenManager.PlayFadeTween(bright, 0, 1.0f, 0.5f, 0, null, Ease.Linear);
        StartCoroutine(PlayAnimator(animator5, 0, FinalShow));
        // Schedules eight drop sounds, since i == 4 matches neither branch. The first four fire at
        // 1.2, 1.53, 1.86 and 2.19 s; the rest at 2.75, 3.06, 3.37 and 3.68 s.
        for (int i = 0; i < 9; ++i)
        {
            if (i < 4)
            {
                StartCoroutine(DoSomething(1.2f + 0.33f * i, () =>
                {
                    CommonAudioController.PlayUI(AudioUI.UI_ObjDown);
                }));
            }
            else if (i > 4)
            {
                StartCoroutine(DoSomething(1.2f + 0.31f * i, () =>
                {
                    CommonAudioController.PlayUI(AudioUI.UI_ObjDown);
                }));
            }
        }
        StartCoroutine(DoSomething(4.35f, () =>
        {
            CommonAudioController.PlayUI(AudioUI.UI_Wedding);
        }));
    }

    /// <summary>
    /// Fades finalBright in over 5 s. Its callback hides the scene, fades finalBright out over 1 s,
    /// and 1.1 s later restores the BGM if recall is set and destroys the object.
    /// </summary>
    void FinalShow()
    {
        finalBright.gameObject.SetActive(true);
        TweenCallback callBack = () =>
        {
            Awake();
            UITweenManager.PlayFadeTween(finalBright, 1, 0, 1.0f, 0, null, Ease.Linear);
            StartCoroutine(DoSomething(1.1f, () =>
            {
                if (recall)
                {
                    CommonAudioController.PlayBGM(lastBGM);
                }
                Destroy(gameObject);
            }));
        };
        UITweenManager.PlayFadeTween(finalBright, 0, 1, 5.0f, 0, callBack, Ease.Linear);
    }
    /// <summary>
    /// Runs handle after the given delay. The cutscene uses it for every timed sound and for the
    /// step transitions.
    /// </summary>
    IEnumerator DoSomething(float time, System.Action handle)
    {
        yield return new WaitForSeconds(time);
        if (handle != null)
        {
            handle();
        }
    }
    IEnumerator PlayBird(float time)
    {
        yield return new WaitForSeconds(time);
        StartCoroutine(DoSomething(0.1f, () =>
        {
            CommonAudioController.PlayUI(AudioUI.UI_Clock);
        }));
        StartCoroutine(DoSomething(0.2f, () =>
        {
            CommonAudioController.PlayUI(AudioUI.UI_Bird);
        }));
        bird.gameObject.SetActive(true);
        bird.GetComponent<ParticleSystem>().enableEmission = true;
    }
    /// <summary>
    /// Sets the speaker name, then types each line one character at a time and pauses 0.8 s after
    /// it, before calling handle.
    /// </summary>
    IEnumerator PlayWeddingDialog(System.Action handle = null)
    {
        dialog.transform.Find("Name").GetComponent<Text>().text = gun.info.name;
        Text dialogTxt = dialog.transform.Find("Dialogue").GetComponent<Text>();
        dialogTxt.text = string.Empty;
        for (int i = 0; i < weddingtexs.Count; ++i)
        {
            int length = (weddingtexs[i]).Length;//台词总数
            int current = 0;
            // A line with time 0 gets 3 s. The 0.8 s pause is subtracted so typing plus pause fill
            // the line's time. For example, 3.75 s becomes 2.95 s typing for "Bye", about 0.98 s
            // per character; a time below 0.8 s is clamped to 0, so the text appears without
            // delay.
            float lastTime = lastTimes[i] == 0 ? 3 : lastTimes[i];
            lastTime -= 0.8f;
            lastTime = Mathf.Max(0, lastTime);
            NDebug.Log("当前对话长度" + length + "持续时间" + lastTime);
            float eachTime = lastTime / length;
            dialogTxt.text = string.Empty;
            while (current < length)
            {
                // Substring(0, current) keeps the first current characters, so the text grows by one
                // character per step, ending with the whole line.
                ++current;
                string currenttext = weddingtexs[i].Substring(0, current);
                dialogTxt.text = currenttext;
                yield return new WaitForSeconds(eachTime);
            }
            yield return new WaitForSeconds(0.8f);
        }
        if (handle != null)
        {
            handle();
        }
    }
    IEnumerator PlayDialog(string[] textes, float lastTime = 0, float delay = 0, System.Action handle = null)
    {
        Text nametext = dialog.transform.Find("Name").GetComponent<Text>();
        nametext.text = string.Empty;
        Text dialogTxt = dialog.transform.Find("Dialogue").GetComponent<Text>();
        dialogTxt.text = string.Empty;
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < textes.Length; ++i)
        {
            int length = (textes[i]).Length;
            int current = 0;
            dialogTxt.text = string.Empty;
            // Each line takes lastTime in total, regardless of its length. The typewriter sound
            // plays once per line, and each line stays for 1 s after it is complete.
            float eachTime = lastTime / length;
            CommonAudioController.PlayBattle(AudioBT.TypeWriter);
            while (current < length)
            {
                ++current;
                string currenttext = textes[i].Substring(0, current);
                dialogTxt.text = currenttext;
                yield return new WaitForSeconds(eachTime);
            }

            yield return new WaitForSeconds(1);
        }
        if (handle != null)
        {
            handle();
        }
    }
    /// <summary>
    /// Starts the animator's first state after the delay, then waits, summing frame deltas, until
    /// that state's length has elapsed before calling finishhandle.
    /// </summary>
    IEnumerator PlayAnimator(Animator animator, float delay = 0, System.Action finishhandle = null)
    {
        yield return new WaitForSeconds(delay);
        animator.enabled = true;
        animator.Play(0);
        // The length is read once, right after Play, and later changes to the state are not
        // followed.
        AnimatorStateInfo animatorInfo = animator.GetCurrentAnimatorStateInfo(0);
        float time = 0;
        while (time < animatorInfo.length)
        {
            time += Time.deltaTime;
            yield return 0;
        }
        NDebug.Log("播放完毕");
        if (finishhandle != null)
        {
            finishhandle();
        }

    }
}

/*
 * Keeps one persistent audio controller that plays UI sounds, battle sounds, background music and
 * character voices through three CRI source wrappers. Each static entry point reaches the
 * controller through Instance and calls a delegate that Awake binds to a private handler. The
 * Instance getter builds the controller on first use: adding the component runs Awake, then
 * LoadData fills three lookup tables from the AudioTemplate text, and only then are the sources
 * created and the UI, AVG and Battle cue sheets registered. The handlers check the ConfigData
 * switches, turn an enum name into a sheet and cue through the tables, and play on the right
 * source. Start applies the saved volumes. UI sounds and the gun group of battle sounds are
 * limited to one per frame by flags that a coroutine resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommonAudioController : MonoBehaviour
{
    /// <summary>
    /// The member names double as CRI cue sheet names through ToString, both when sheets are
    /// registered and when the config text names a sheet; GetTypeSheet loops up to and including
    /// Max.
    /// </summary>
    public enum enumCueSheet : int
    {
        UI = 0,
        AVG,
        BGM,
        Battle,
        Max,
    }
    /// <summary>
    /// 资源配置
    /// </summary>
    private struct stAudioCfg
    {
        /// <summary>
        /// Pairs a registered cue sheet with a cue name inside it; LoadData fills one per config
        /// row.
        /// </summary>
        public enumCueSheet cueSheet;
        public string cueName;

        public stAudioCfg(enumCueSheet e, string name)
        {
            cueSheet = e;
            cueName = name;
        }
    }
    //战斗音效存放路径
    private Dictionary<string, stAudioCfg> audioBTPath = new Dictionary<string, stAudioCfg>();
    //UI音效存放路径
    private Dictionary<string, stAudioCfg> audioUIPath = new Dictionary<string, stAudioCfg>();
    //BGM音效存放路径
    private Dictionary<string, stAudioCfg> audioBGMPath = new Dictionary<string, stAudioCfg>();
    #region 音频接口
    /// <summary>
    /// Only the AudioBGM overload of PlayBGM sets this, and it does so even when no controller can
    /// be created; the string overload leaves it unchanged.
    /// </summary>
    static public AudioBGM CurrentBGM;
    public delegate void PlayBGMEventHandle(AudioBGM audio);
    /// <summary>
    /// These delegate fields are bound to private handlers in Awake, and the static methods call
    /// them without a null check.
    /// </summary>
    public PlayBGMEventHandle PlayBGMEvent;
    public delegate void PlayBGMMissionHandle(string audio);
    public PlayBGMMissionHandle PlayBGMMissionEvent;
    public delegate void PlayBattleEventHandle(AudioBT audio);
    public PlayBattleEventHandle PlayBattleEvent;
    private delegate void StopBattleAudioEventHandle(AudioSourceType type);
    private StopBattleAudioEventHandle StopBattleAudioEvent;
    public delegate bool PlayCharacterAudioEventHandle(string characterName, VoiceType audio, bool interruptible = true);
    public PlayCharacterAudioEventHandle PlayCharacterVoiceEvent;
    public delegate void PlayNPCAudioEventHandle(string voiceName, string npcName);
    public PlayNPCAudioEventHandle PlayNpcVoiceEvent;
    public delegate void SetEffectSoundVolumeEventHandle(double volume);
    public event SetEffectSoundVolumeEventHandle SetEffectSoundVolumeEvent;

    public delegate void SetBGMSoundVolumeEventHandle(double volume);
    public event SetBGMSoundVolumeEventHandle SetBGMSoundVoluemeEvent;

    public delegate void SetVoiceSoundVolumeEventHandle(double volume);
    public event SetVoiceSoundVolumeEventHandle SetVoiceSoundVoluemeEvent;

    public delegate void PlaySoundEventHandle(AudioUI audio);
    public event PlaySoundEventHandle PlaySoundEvent;
    #endregion 音频接口
    #region 实例对象
    /// <summary>
    /// Reading Instance creates the controller when none exists; the call is skipped only when that
    /// creation fails because LoadData returned false.
    /// </summary>
    public static void SetSoundVolume(double volume)
    {
        if (CommonAudioController.Instance != null)
        {
            Instance.SetEffectSoundVolumeEvent(volume);
        }
    }

    public static void SetBGMSoundVolume(double volume)
    {
        if (CommonAudioController.Instance != null)
        {
            // Music volume is scaled before it reaches the source, so a setting of 1.0 gives
            // bgmSource a volume of 0.6.
            Instance.SetBGMSoundVoluemeEvent(volume * 0.6f);
        }
    }

    public static void SetVoiceSoundVolueme(double volume)
    {
        if (CommonAudioController.Instance != null)
        {
            Instance.SetVoiceSoundVoluemeEvent(volume);
        }
    }

    public static void PlayUI(AudioUI audio)
    {
        if (CommonAudioController.Instance != null)
        {
            Instance.PlaySoundEvent(audio);
        }
    }
    //播放BGM
    public static void PlayBGM(AudioBGM audio)
    {
        CurrentBGM = audio;
        if (CommonAudioController.Instance != null)
        {
            Instance.PlayBGMEvent(audio);        
        }
    }
    /// <summary>
    /// Goes through PlayBGMMissionEvent to the string handler, so a track is chosen by its config
    /// key and the pause and unpause commands of the enum overload are not available.
    /// </summary>
    public static void PlayBGM(string audio)
    {        
        if (CommonAudioController.Instance != null)
        {
            Instance.PlayBGMMissionEvent(audio);
        }
    }
    //播放战斗音效
    public static void PlayBattle(AudioBT audio)
    {
        if (CommonAudioController.Instance != null)
        {
            Instance.PlayBattleEvent(audio);
        }
    }
    /// <summary>
    /// 停止战斗音效
    /// </summary>
    /// <param name="type"></param>
    public static void StopBattleAudioTriggerEvent(AudioSourceType type)
    {
        if(CommonAudioController.Instance != null)
        {
            Instance.StopBattleAudioEvent(type);
        }
    }
    //播放人物声音
    public static bool PlayCharacterVoice(string characterName, VoiceType audio, bool interruptible = true)
    {
        // Returns false when no controller can be created; otherwise it returns the handler's
        // result.
        if (CommonAudioController.Instance == null)
        {
            return false;
        }
        return Instance.PlayCharacterVoiceEvent(characterName, audio, interruptible);
    }
    //播放npc声音
    public static void PlayNPCVoice(string voiceName, string npcName)
    {
        if (CommonAudioController.Instance != null)
        {
            Instance.PlayNpcVoiceEvent(voiceName, npcName);
        }
    }
    //主动停止所有声音
    public static void StopAllSound()
    {
        // Reads the backing field, so this never creates the controller, and it stops only
        // soundSource, leaving music and voices playing.
        if (instance != null)
        {
            instance.soundSource.Stop();
        }
    }
    //当前音效长度(留意非AVG音效播放)
    public float CurrentCharacterLength
    {
        // Reports the length of whatever characterSource is playing, which includes NPC voices.
        get { return characterSource.length; }
    }
    //音乐播放器
    private static CommonAudioController instance;
    public static CommonAudioController Instance
    {
        get
        {            
            // The setup order matters: sources and sheets are created only after the config loads,
            // so a failed load leaves no half-built controller behind.
            if (instance == null)
            {                
                GameObject gameObject = new GameObject("AudioSystem");
                // AddComponent runs Awake at once, so instance is already this component and the
                // delegates are bound before LoadData runs.
                instance = gameObject.AddComponent<CommonAudioController>();
                if (!instance.LoadData())
                {
                    // When the config is missing, the object is destroyed and null is returned;
                    // the next access to Instance tries the whole setup again.
                    DestroyImmediate(gameObject);
                    instance = null;
                    return instance;
                }                
                instance.mCriWrapper = new GFCriAudioWrapper();
                instance.mCriWrapper.Init(gameObject);
                instance.soundSource = new GFCriSourceWrapper(gameObject);
                instance.bgmSource = new GFCriSourceExclusive(gameObject);
                instance.characterSource = new GFCriSourceExclusive(gameObject);
                // UI and AVG sheets are registered from file paths, while the Battle sheet is
                // registered from bytes loaded through ResManager. BGM sheets are not registered
                // here; BGMSourcePlay loads one per track.
                CriAtom.AddCueSheet(enumCueSheet.UI.ToString(), "Sound/UI.acb", string.Empty, null);
                CriAtom.AddCueSheet(enumCueSheet.AVG.ToString(), "Sound/AVG.acb", String.Empty, null);
                TextAsset battleAudio = ResManager.GetObjectByPath("Audio/Battle/Battle.acb", ".bytes") as TextAsset;
                if (battleAudio != null)
				{
					// The Battle sheet bytes are kept in a field for as long as the controller
					// exists.
					instance.mAudioBattle = battleAudio.bytes;
                    CriAtom.AddCueSheet(enumCueSheet.Battle.ToString(), instance.mAudioBattle, String.Empty, null);
				}
            }
            return instance;
        }
    }
    #endregion 实例对象

    private Dictionary<string, Dictionary<string, string>> characterDialog;
    /// <summary>
    /// Loads the dialog table on first access. If the text asset is missing the field stays null,
    /// so this returns null and the load is tried again on every access.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> characterDialogs
    {
        get
        {
            if (characterDialog == null)
            {
                LoadDialogData();
            }
            return characterDialog;
        }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        // Awake binds every delegate but loads no data and creates no sources; those steps happen
        // only in the Instance getter.
        PlaySoundEvent = PlaySoundHandle;
        PlayBGMEvent = PlayBGMHandle;
        PlayBGMMissionEvent = PlayBGMHandle;
        PlayBattleEvent = PlayBattleHandle;
        PlayCharacterVoiceEvent = PlayCharacterVoiceHandle;
        PlayNpcVoiceEvent = PlayNpcVoiceHandle;//播放NPC声音
        SetEffectSoundVolumeEvent = SetSoundVolumeHandle;
        SetBGMSoundVoluemeEvent = SetBGMSoundVolumeHandle;
        SetVoiceSoundVoluemeEvent = SetVoiceSoundVolumeHandle;
        StopBattleAudioEvent = StopBattleAudio;
        // Settings are loaded here so that the ConfigData values Start reads and the play switches
        // the handlers check are already filled in.
        ConfigData.GetSetting();
    }

    void Start()
    {
        // Going through the static setters means the 0.6 music factor and the doubled voice volume
        // apply to the saved settings too.
        SetBGMSoundVolume(ConfigData.BGMValue);
        SetSoundVolume(ConfigData.EffectValue);
        SetVoiceSoundVolueme(ConfigData.VoiceValue);
    }


    /// <summary>
    /// Reads rows of the form name|type|text, skipping lines that start with // and lines that are
    /// empty before trimming. For each name and type the first row wins. A row with fewer than
    /// three fields throws and is ignored, but if its name is new, that name has already been added
    /// with an empty inner table.
    /// </summary>
    private void LoadDialogData()
    {
        TextAsset textAsset = ResManager.GetObjectByPath("ProfilesConfig/CharacterVoice", ".txt") as TextAsset;
        if (textAsset == null)
        {
            return;
        }

        characterDialog = new Dictionary<string, Dictionary<string, string>>();

        string[] datas = textAsset.text.Split('\n');
        for (int i = 0; i < datas.Length; i++)
        {
			if (datas[i].StartsWith("//")) 
            {
                continue;
            } 
            if(datas[i] == string.Empty)
            {
                continue;
            }
            
            // Trimming removes the trailing carriage return that splitting on '\n' leaves on CRLF
            // text, before the row is split on '|'.
            string[] strArray = datas[i].Trim().Split('|');

            try
            {
                string name = strArray[0];
                if (!characterDialog.ContainsKey(name))
                {
                    characterDialog.Add(name, new Dictionary<string, string>());
                    characterDialog[name].Add(strArray[1], strArray[2]);
                }
                else if (!characterDialog[name].ContainsKey(strArray[1]))
                {
                    characterDialog[name].Add(strArray[1], strArray[2]);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Returns null when either the character name or the dialog type is absent, and never adds an
    /// entry.
    /// </summary>
    public string GetCharacterDialog(string name, string type)
    {
        if (!characterDialogs.ContainsKey(name))
        {
            return null;
        }

        if (!characterDialogs[name].ContainsKey(type))
        {
            return null;
        }

        return characterDialogs[name][type];
    }

    //从字符串抓取音频类型
    private enumCueSheet GetTypeSheet(string type)
    {
        for (int i = 0; i <= (int)enumCueSheet.Max; ++i)
        {
            enumCueSheet e = (enumCueSheet)i;
            if (type == e.ToString())
            {
                return e;
            }
        }
        Debug.LogError("Unkown sheet type!");
        return enumCueSheet.UI;
    }

    /// <summary>
    /// Reads rows of the form kind|key|cueName|sheet. The kind (AudioBT, AudioUI or AudioBGM) picks
    /// the table, and the key is the enum name that the play methods look up. The first row for a
    /// key wins, rows of other kinds are ignored, and short rows throw and are skipped. Returns
    /// false only when the text asset is missing.
    /// </summary>
    private bool LoadData()
    {
        TextAsset textAsset = ResManager.GetObjectByPath("TextData/AudioTemplate", ".txt") as TextAsset;
        if(textAsset == null)
        {
            NDebug.LogError("音效文件载入失败", String.Empty);
            return false;
        }

        string[] datas = textAsset.text.Split('\n');
        for (int i = 0; i < datas.Length; i++)
        {
			if (datas[i].StartsWith("//")) 
            {
                continue;
            } 
            if(datas[i] == string.Empty)
            {
                continue;
            }
            
            string[] strArray = datas[i].Trim().Split('|');

            try
            {
                if (strArray[0] == "AudioBT")
                {
                    if (!audioBTPath.ContainsKey(strArray[1]))
                    {
                        string path = "Audio/" + strArray[3]+ "/" + strArray[2];
                        audioBTPath.Add(strArray[1], new stAudioCfg(GetTypeSheet(strArray[3]),strArray[2]));
                    }
                }
                else if (strArray[0] == "AudioUI")
                {
                    if (!audioUIPath.ContainsKey(strArray[1]))
                    {
                        audioUIPath.Add(strArray[1], new stAudioCfg(GetTypeSheet(strArray[3]), strArray[2]));
                    }
                }
                else if (strArray[0] == "AudioBGM")
                {
                    if (!audioBGMPath.ContainsKey(strArray[1]))
                    {
                        audioBGMPath.Add(strArray[1], new stAudioCfg(GetTypeSheet(strArray[3]), strArray[2]));
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        return true;
    }
    #region 音量控制
    void SetSoundVolumeHandle(double volume)
    {
        soundSource.volume = (float)volume;
    }
    void SetBGMSoundVolumeHandle(double volume)
    {
        bgmSource.volume = (float)volume;
    }
    void SetVoiceSoundVolumeHandle(double volume)
    {
        // Voice volume is doubled, so a setting of 0.5 gives characterSource a volume of 1.0.
        characterSource.volume = (float)volume * 2f;
    }
    #endregion 音量控制

    /// <summary>
    /// Sends the BGM sheet to bgmSource and every other sheet to the shared soundSource.
    /// </summary>
    private GFCriSourceWrapper GetTypeAduioSource(enumCueSheet eType)
    {
        switch (eType)
        {
            case enumCueSheet.BGM:
                return bgmSource;
            default:
                return soundSource;
        }
    }
    /// <summary>
    /// 播放战斗音效
    /// </summary>
    /// <param name="auido"></param>
    private void SoundSourcePlay(AudioBT auido)
    {
        // The lookup key is the enum member name, which must match the second column of an AudioBT
        // row.
        string key = auido.ToString();
        if (!audioBTPath.ContainsKey(key))
        {
            NDebug.LogError("AudioTemplate配置表里无Key" + key, string.Empty);
            return;
        }
        soundSource.Play(audioBTPath[key].cueSheet.ToString(),audioBTPath[key].cueName);
    }
    private void SoundSourcePlay(AudioUI auido)
    {
        string key = auido.ToString();
        if (!audioUIPath.ContainsKey(key))
        {
            NDebug.LogError("AudioTemplate配置表里无Key" + key, string.Empty);
            return;
        }
        soundSource.Play(audioUIPath[key].cueSheet.ToString(), audioUIPath[key].cueName);
    }
    private void BGMSourcePlay(AudioBGM audio)
    {
        BGMSourcePlay(audio.ToString());
    }
    /// <summary>
    /// Restarts only when the music is paused or the requested cue differs from the current one, so
    /// asking for the track already playing does nothing. The sheet is registered under "BGM" plus
    /// the cue name, loaded from Audio/BGM/&lt;cue&gt;.acb, and playback starts only once that
    /// sheet is present. A missing asset returns without logging.
    /// </summary>
    private void BGMSourcePlay(string audio)
    {
        string key = audio;
        if (!audioBGMPath.ContainsKey(key))
        {
            NDebug.LogError("AudioTemplate配置表里无Key" + key, string.Empty);
            return;
        }
        string name = audioBGMPath[key].cueName;
        if (bgmSource.IsPaused() || bgmSource.cueName != audioBGMPath[key].cueName)
        {
            TextAsset bgmAudio = ResManager.GetObjectByPath("Audio/BGM/" + name + ".acb", ".bytes") as TextAsset;
            if (bgmAudio == null)
            {
                return;
            }
            string bgmSheetName = enumCueSheet.BGM.ToString() + name;
            bgmSource.SetSheet(bgmSheetName, bgmAudio.bytes, string.Empty, null);
            if (bgmSource.HasSheet(bgmSheetName))
            {
                // The old track is stopped only after the new sheet is confirmed, so a failed load
                // leaves the current music playing.
                bgmSource.Stop();
                bgmSource.Play(name);
            }
        }
    }
    private void PlayBattleHandle(AudioBT audio)
    {
        // Returns without playing when effects are switched off or when the sentinel @null member
        // is passed.
        if (!ConfigData.playEffect || audio == AudioBT.@null)
        {
            return;
        }

        bool eGun = false;
        // Members with an integer value of 100 or below form the gun group, which is limited to
        // one sound per frame. For example, two of them in the same frame play only the first,
        // while members above 100 all play.
        if ((int)audio <= 100) eGun = true;
        
        if (!eGun)
        {
            SoundSourcePlay(audio);
        }
        else if (canPlayGunSE)
        {
            canPlayGunSE = false;
            SoundSourcePlay(audio);
            // DoWaitFrame(1) yields one frame and then clears the flag, reopening the gate on the
            // next frame.
            StartCoroutine(DoWaitFrame(1, () => 
            { canPlayGunSE = true; }));
        }
    }
    private bool canPlayGunSE = true;
    private bool canPlayUISE = true;

    private void PlaySoundHandle(AudioUI audio)
    {        
        if (!ConfigData.playEffect || audio == AudioUI.NONE)
        {
            return;
        }

        // Only the first UI sound in a frame plays; any others requested in the same frame are
        // dropped, not queued.
        if (canPlayUISE)
        {
            canPlayUISE = false;
            SoundSourcePlay(audio);
            StartCoroutine(DoWaitFrame(1, () => 
            { canPlayUISE = true; }));
        }
    }
    private void PlayBGMHandle(AudioBGM auido)
    {
        if (ConfigData.playBGM)
        {
            // BGM_PAUSE and BGM_UNPAUSE are commands that pause or resume the current track rather
            // than tracks to look up.
            if (auido != AudioBGM.BGM_PAUSE && auido != AudioBGM.BGM_UNPAUSE)
            {
                // Music always loops; looping is set before BGMSourcePlay decides whether to
                // restart.
                bgmSource.loop = true;
                BGMSourcePlay(auido);
            }
            else
            {
                if (auido == AudioBGM.BGM_PAUSE)
                {
                    bgmSource.Pause(true);
                }
                else
                {
                    bgmSource.Pause(false);
                }
            }
        }
        else
        {	
            // With music switched off, every request, pause commands included, just stops the
            // music source.
            bgmSource.Stop();
        }
    }
    private void PlayBGMHandle(string auido)
    {
        if (ConfigData.playBGM)
        {
            bgmSource.loop = true;
            BGMSourcePlay(auido);
        }
        else
        {
            bgmSource.Stop();
        }
    }

    /// <summary>
    /// Returns true once a cue has been started. It returns false when voices are off (stopping any
    /// voice), when the name is empty, or when the sheet cannot be loaded. A character's sheet is
    /// loaded once from Audio/Voice/Ja_vo/&lt;name&gt;.acb; later calls select it again with
    /// SetSheet(name).
    /// </summary>
    private bool PlayCharacterVoiceHandle(string characterName, VoiceType voiceType, bool interruptible = true)
    {
        if (ConfigData.playVoice)
        {
            characterSource.loop = false;
            if (string.IsNullOrEmpty(characterName))
            {
                characterSource.Stop();
                return false;
            }

            if (!characterSource.HasSheet(characterName))
            {
                TextAsset voiceAudio = ResManager.GetObjectByPath("Audio/Voice/Ja_vo/" + characterName + ".acb", ".bytes") as TextAsset;
                if (voiceAudio != null)
                {
                    characterSource.SetSheet(characterName, voiceAudio.bytes, string.Empty, null);
                }
                if (!characterSource.HasSheet(characterName))
                {
                    return false;
                }
            }
            else
            {
                characterSource.SetSheet(characterName);
            }

            // Stopping first means characterSource plays one voice at a time, so a new line cuts
            // off the previous one.
            characterSource.Stop();

            // The cue name joins the character name, the VoiceType member name and the JP language
            // name with no separators.
            string cueName = characterName + voiceType.ToString() + VoiceLanguageType.JP.ToString();
            characterSource.Play(cueName);

            return true;
        }

        characterSource.Stop();
        return false;
    }
    /// <summary>
    /// Uses the same sheet loading as character voices but plays voiceName as the cue name
    /// directly. It returns silently when the sheet is unavailable, and when voices are off it does
    /// nothing, without stopping the current voice.
    /// </summary>
    private void PlayNpcVoiceHandle(string voiceName, string npcName)
    {
        if (ConfigData.playVoice)
        {
            if (!characterSource.HasSheet(npcName))
            {
                TextAsset npcAudio = ResManager.GetObjectByPath("Audio/Voice/Ja_vo/" + npcName + ".acb", ".bytes") as TextAsset;
                if (npcAudio != null)
                {
                    characterSource.SetSheet(npcName, npcAudio.bytes, string.Empty, null);
                }
                if (!characterSource.HasSheet(npcName))
                {
                    return;
                }
            }
            else
            {
                characterSource.SetSheet(npcName);
            }

            characterSource.Stop();

           
            characterSource.Play(voiceName);
            NDebug.Log("播放格琳娜" + voiceName + "语音", string.Empty);
        }
    }

    /// <summary>
    /// 停止战斗音效
    /// </summary>
    /// <param name="type"></param>
    private void StopBattleAudio(AudioSourceType type)
    {
        // All stops the three sources; any other AudioSourceType value stops nothing.
        switch (type)
        {
            case AudioSourceType.SoundSource:
                soundSource.Stop();
                break;
            case AudioSourceType.BGMSource:
                bgmSource.Stop();
                break;
            case AudioSourceType.CharacterSource:
                characterSource.Stop();
                break;
            case AudioSourceType.All:
                soundSource.Stop();
                bgmSource.Stop();
                characterSource.Stop();
                break;
        }
    }

    #region 音频变量
    //UI及战斗音效播放器
    public GFCriSourceWrapper soundSource;
    //BGM播放器
    public GFCriSourceExclusive bgmSource;
    //AVG语音播放器
    public GFCriSourceExclusive characterSource;
    private GFCriAudioWrapper mCriWrapper;
    /// <summary>
    /// ACB需要动态加载时使用
    /// </summary>
    private byte[] mAudioBattle;
    #endregion
    /// <summary>
    /// Yields wait frames and then runs the action; with wait 0 the action runs inside
    /// StartCoroutine itself, before it returns.
    /// </summary>
    private System.Collections.IEnumerator DoWaitFrame(int wait, System.Action action)
    {
        for (int i = 0; i < wait; ++i)
        {
            yield return null;
        }
        action();
    }
}

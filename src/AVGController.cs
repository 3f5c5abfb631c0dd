/*
 * Plays a scripted dialogue scene read from a text asset. InitializeData parses each
 * CRLF-separated line into a LineData (audio cues, background image and frame, timed effects,
 * portraits, dialogue text), appends them to a linked list and plays the first. A line's progress
 * is driven by callbacks: finished type-2 background effects empty listEffect2, which hands
 * portraits to PicInfoDistribution, which opens the dialogue box. Typewriter pages then advance on
 * clicks, and closing the box runs type-1 effects before CanPlayNextNode moves currentNode on or
 * ends the scene in DestoryAVG. The effect lists of the current LineData are shared state that
 * these callbacks empty as effects finish.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
/// <summary>
/// Receives pointer clicks on this UI object so the player can advance the dialogue through
/// OnPointerClick.
/// </summary>
public class AVGController : MyMonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// The line being played; only CanPlayNextNode moves it, and nearly every handler below reads
	/// currentNode.Value, so callbacks act on whichever line is current when they arrive.
	/// </summary>
	public LinkedListNode<LineData> currentNode;
	public AVGBackgroundController backgroundController;
	/// <summary>
	/// Lines in file order, appended by InitializeData with AddLast.
	/// </summary>
	public LinkedList<LineData> linkedListData = new LinkedList<LineData>();
	/// <summary>
	/// Portrait controllers created by InstantiateNewAVGPicController; PicInfoDistribution matches
	/// each new line's portraits against these by position and name to decide between updating,
	/// fading out or creating.
	/// </summary>
	public List<AVGPicController> listCommonAVGPicController = new List<AVGPicController>();
	public GameObject prefabParticleSpark;
	public Transform transformPicControllersFather;
	public Animator animatorAVGEffect;
	/// <summary>
	/// Set by InvokeSpark and stopped by DestorySpark.
	/// </summary>
	GameObject goParticleSpark;

	public Transform transCircle;

	/// <summary>
	/// Volumes captured when the scene starts; per-line voiceValue factors multiply them, and
	/// DestoryAVG writes them back.
	/// </summary>
	double currentBGMValue;
	double currentSEValue;

	/// <summary>
	/// Extra SE players: voice slot i of a line, for i of 2 or more, plays on arrSEAudioSource[i -
	/// 2], so slot 2 uses player 0 and slot 3 uses player 1.
	/// </summary>
	public GFCriSourceWrapper[] arrSEAudioSource = new GFCriSourceWrapper[2];

	public TextAsset textAsset;
	public string txtName;

	public bool isPlayback;

	public static AVGController inst;

	public AVGController()
	{
	}
	/// <summary>
	/// Lazily instantiates the NewAVG prefab and caches its AVGController; DestoryAVG sets inst
	/// back to null, so the next access builds a fresh scene object.
	/// </summary>
	public static AVGController Instance{
		get{
			if (inst == null) {
				GameObject go = UnityEngine.Object.Instantiate (ResManager.GetObjectByPath ("UGUIPrefabs/AVG/NewAVG", ".prefab")) as GameObject;
				inst = go.GetComponent<AVGController> ();
			}
			return inst;
		}
	}

	/// <summary>
	/// Each line has the shape "portraits||tags:content", for example
	/// "A(1);B(2)||&lt;BGM&gt;BGM_Room&lt;/BGM&gt;:Hi+Bye". The part before the first colon is
	/// split on "||" into portraits and tags, and the part after it is the dialogue.
	/// </summary>
	public void InitializeData(TextAsset asset)
	{
		// Hides the guide image while the scene plays; DestoryAVG shows it again.
		if (_tBaseUIInstance<GuideImageGuideController>.Instance) {
			_tBaseUIInstance<GuideImageGuideController>.Instance.gameObject.SetActive (false);
		}

		currentBGMValue = ConfigData.BGMValue;
		currentSEValue = ConfigData.EffectValue;

		// Fresh wrappers are made on each call, each starting at the current effect volume.
		for (int i = 0; i < arrSEAudioSource.Length; i++) {
			arrSEAudioSource [i] = new GFCriSourceWrapper (CommonAudioController.Instance.gameObject);
			arrSEAudioSource [i].volume = (float)ConfigData.EffectValue;
		}
		textAsset = asset;
		txtName = asset.name;
		string fileText = asset.text;
		// Full-width colons become ASCII so that the single ":" split below treats both forms as
		// the separator.
		fileText = fileText.Replace ("：", ":");
		// Only CRLF separates lines, and RemoveEmptyEntries drops blank ones.
		string[] array = fileText.Split (new string[]{ "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < array.Length; i++) 
		{
			LineData lineData = new LineData ();
			string[] picleadName;
			string fileNameAndDialogueName = array[i].Split(new string[]{":"}, StringSplitOptions.None)[0];
			string[] temp1 = fileNameAndDialogueName.Split(new string[]{"||"}, StringSplitOptions.None);
			// Full-width brackets, semicolon, double angle brackets and comma in the tag section
			// become ASCII, so the tag and value parsing below matches either form; the portrait
			// section is later read from the raw line.
			string allOther = temp1[1].Replace ("\uff09", ")").Replace ("\uff1b", ";").Replace ("\uff08", "(").Replace ("\u300a", "<").Replace ("\u300b", ">").Replace ("，", ",");
			#region 背景特效
			
			if (allOther.Contains ("<BGM>")) 
			{
				// The value is either a bare name or "name,delay,volume", so "BGM_Room,1.5,0.5"
				// gives name BGM_Room, a 1.5 delay and a 0.5 volume factor; the comma form needs
				// all three fields.
				string bgm = Between (allOther, "<BGM>", "</BGM>");
				lineData.arrVoiceProperty [0] = new VoiceProperty ();
				if (bgm.Contains (",")) {
					string[] temp11 = bgm.Split (new string[]{ "," }, StringSplitOptions.None);
					lineData.arrVoiceProperty [0].voiceName = temp11 [0];
					lineData.arrVoiceProperty [0].voiceDelay = Convert.ToSingle (temp11 [1]);
					lineData.arrVoiceProperty [0].voiceValue = Convert.ToSingle (temp11 [2]);
				} else {
					lineData.arrVoiceProperty [0].voiceName = bgm;
				}
				// Read only when a BGM tag is present; a non-zero SlowUpDuration makes Update ramp
				// the BGM volume up from 0.
				if (allOther.Contains ("<BGM_SlowIn>")) {
					string bgmSlowIn = Between (allOther, "<BGM_SlowIn>", "</BGM_SlowIn>");
					lineData.arrVoiceProperty [0].SlowUpDuration = Convert.ToSingle (bgmSlowIn);
				}
				lineData.arrVoiceProperty[0].type = AVGVoiceType.BGM;
			}
			// SE tags fill slots 1 onward, one slot short of the array's length: j = 0 looks for
			// <SE>, j = 1 for <SE1>, j = 2 for <SE2>, each stored in slot j + 1 with the same
			// value format as BGM.
			for (int j = 0; j < lineData.arrVoiceProperty.Length - 1; j++) 
			{
				string effectTag = "SE" + (j == 0 ? string.Empty : j.ToString ()) + ">";
				if (allOther.Contains ("<" + effectTag)) 
				{
					string se = Between (allOther, "<" + effectTag, "</" + effectTag);
					lineData.arrVoiceProperty [j + 1] = new VoiceProperty ();
					if (se.Contains (",")) {
						string[] temp11 = se.Split (new string[]{ "," }, StringSplitOptions.None);
						lineData.arrVoiceProperty [j + 1].voiceName = temp11 [0];
						lineData.arrVoiceProperty [j + 1].voiceDelay = Convert.ToSingle (temp11 [1]);
						lineData.arrVoiceProperty [j + 1].voiceValue = Convert.ToSingle (temp11 [2]);
					} else {
						lineData.arrVoiceProperty [j + 1].voiceName = se;
					}
					lineData.arrVoiceProperty [j + 1].type = AVGVoiceType.SE;
				}
			}
				
			// Background image and frame numbers are integers between their tags.
			if (allOther.Contains ("<BIN>")) 					// INIT BACKGROUND IMAGE
			{
				lineData.backgroundInfo.backgroundImageNumber = Convert.ToInt32 (Between (array [i], "<BIN>", "</BIN>"));
			}
			if (allOther.Contains ("<边框>")) 
			{
				lineData.backgroundInfo.backgroundFrameNumber = Convert.ToInt32 (Between (array [i], "<边框>", "</边框>"));
			}
			#endregion



			#region 处理数据
			// Each effect tag becomes an AVGEffect through WriteEffectToLineData. typeId 2 effects
			// go to listEffect2 and must all finish before portraits and dialogue appear. typeId 1
			// effects go to listEffect1 and run after the dialogue box closes. The last argument
			// says whether a lone number means delay (true) or speed (false).
			if (allOther.Contains ("<黑屏2>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<黑屏2>", "</黑屏2>", 2, AVGEffectType.BlackMask2);
			}
			if (allOther.Contains ("<黑点2>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<黑点2>", "</黑点2>", 2, AVGEffectType.BlackPoint2);
			}
			if (allOther.Contains ("<睁眼>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<睁眼>", "</睁眼>", 2, AVGEffectType.BlackEyes, true);
			}
			if (allOther.Contains ("<拉伸>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<拉伸>", "</拉伸>", 2, AVGEffectType.BlackScale);
			}
			if (allOther.Contains ("<震屏>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<震屏>", "</震屏>", 2, AVGEffectType.Shake, true);
			}
			if (allOther.Contains ("<刮花>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<刮花>", "</刮花>", 2, AVGEffectType.Scratch, true);
			}
			if (allOther.Contains ("<黑屏1>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<黑屏1>", "</黑屏1>", 1, AVGEffectType.BlackMask1);
			}
			if (allOther.Contains ("<黑点1>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<黑点1>", "</黑点1>", 1, AVGEffectType.BlackPoint1);
			}
			if (allOther.Contains ("<快跑>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<快跑>", "</快跑>", 1, AVGEffectType.RunFast, true);
			}
			if (allOther.Contains ("<开火>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<开火>", "</开火>", 2, AVGEffectType.Fire, true);
			}
			if (allOther.Contains ("<平移>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<平移>", "</平移>", 2, AVGEffectType.Translation);
			}
			if (allOther.Contains ("<火花>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<火花>", "</火花>", 2, AVGEffectType.Spark, true);
			}
			if (allOther.Contains ("<关闭火花>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<关闭火花>", "</关闭火花>", 1, AVGEffectType.DestorySpark, true);
			}
			if (allOther.Contains ("<打海猫2>")) 
			{
				WriteEffectToLineData (allOther, lineData, "<打海猫2>", "</打海猫2>", 2, AVGEffectType.HitSeaCat, true);
			}
			// These three tags take no values and add bare type-2 effects. A Destory entry makes
			// CheckQueueAndPlayContinue end the whole scene when a type-2 animation of this line
			// finishes.
			if (allOther.Contains ("<Night>")) 
			{
				AVGEffect effect = new AVGEffect ();
				effect.type = AVGEffectType.NeightEffect;
				lineData.backgroundInfo.listEffect2.Add (effect);
			}
			if (allOther.Contains ("<BIN_SlowIn>")) 
			{
				AVGEffect effect = new AVGEffect ();
				effect.type = AVGEffectType.AlphaSlowUp;
				lineData.backgroundInfo.listEffect2.Add (effect);
			}
			if (allOther.Contains ("<销毁>")) 
			{
				AVGEffect effect = new AVGEffect ();
				effect.type = AVGEffectType.Destory;
				lineData.backgroundInfo.listEffect2.Add (effect);
			}
			// Seconds between typewriter characters; when it is left at 0, DialogueShowContent
			// uses 0.04.
			if (allOther.Contains ("<SpeakSpeed>")) {
				lineData.SpeakSpeed = Convert.ToSingle (Between (allOther, "<SpeakSpeed>", "</SpeakSpeed>"));
			}
			#endregion



			#region 立绘
			// The dialogue text after the colon; "+" inside it separates pages, which
			// InitDialogueContent splits apart.
			lineData.content = array [i].Split (new string[]{ ":" }, StringSplitOptions.None) [1];
			string pic = array [i].Split (new string[]{ "||" }, StringSplitOptions.None) [0];
			// Portraits are separated by ";", and each entry has the form name(id) followed by
			// optional tags.
			if (pic.Contains (";")) {
				picleadName = pic.Split (new string[]{ ";" }, StringSplitOptions.None);
			} else {
				picleadName = new string[1];
				picleadName [0] = pic;
			}
			lineData.arrPicInfo = new PicInfo[picleadName.Length];
			for (int j = 0; j < lineData.arrPicInfo.Length; j++) {
				PicInfo info = new PicInfo ();
				// "A(3)" gives picName "A" and picId "3".
				info.picName = picleadName [j].Split (new string[]{ "(" }, StringSplitOptions.None) [0];
				info.picId = Between (picleadName [j], "(", ")");
				// With several portraits, index 0 is placed "L" and every later index "R", since
				// Convert.ToBoolean(j) is false only for 0. A lone portrait is placed "M" and
				// always counts as the speaker.
				if (lineData.arrPicInfo.Length > 1) {
					info.picPosition = Convert.ToBoolean (j) ? "R" : "L";
				} else {
					info.picPosition = "M";
					info.isSpeaker = true;
				}
				// The speaker name comes from <Speaker>X</Speaker>, or from the portrait name when
				// the closing tag is absent. Without the tag, the first portrait names the
				// speaker, so "A(1);B(2)<Speaker>" sets "A" at j = 0, then "B" at j = 1.
				if (picleadName [j].Contains ("<Speaker>")) {
					info.isSpeaker = true;
					if (picleadName [j].Contains ("</Speaker>")) {
						lineData.dialogueName = Between (picleadName [j], "<Speaker>", "</Speaker>");
					} else {
						lineData.dialogueName = picleadName [j].Split (new string[]{ "(" }, StringSplitOptions.None) [0];
					}
				} else if (j == 0) {
					lineData.dialogueName = picleadName [j].Split (new string[]{ "(" }, StringSplitOptions.None) [0];
				}
				// "<Position>10,-5</Position>" gives OffsetX 10 and OffsetY -5, reading up to the
				// first comma in this portrait entry.
				if (picleadName [j].Contains ("<Position>") && picleadName [j].Contains ("</Position>"))
				{
					info.OffsetX = Convert.ToSingle (Between (picleadName [j], "<Position>", ","));
					info.OffsetY = Convert.ToSingle (Between (picleadName [j], ",", "</Position>"));
				}
				// The communication-box effect is kept per portrait in info.listEffect, which
				// PicEffectFinished checks before starting dialogue.
				if (picleadName [j].Contains ("<通讯框>")) {
					AVGEffect effect = new AVGEffect ();
					effect.type = AVGEffectType.CommunicationBox;
					info.listEffect.Add (effect);
				}
				lineData.arrPicInfo [j] = info;
			}
			#endregion
			linkedListData.AddLast (lineData);
		}

		// Playback starts from the first parsed line.
		currentNode = linkedListData.First;

		PlayOneLine ();

	}
		
	/// <summary>
	/// Reads the tag's value, when the closing tag exists, into a delay and/or speed and files the
	/// effect by typeId. "1,2" gives delay 1 and speed 2, while a lone "0.5" becomes the delay if
	/// isDelayOrSpeed is set and the speed otherwise. Without a closing tag, both keep the values
	/// AVGEffect is constructed with. A typeId other than 1 or 2 is built but stored nowhere.
	/// </summary>
	public void WriteEffectToLineData(string aVGControllerEffect, LineData currentLine, string effectTag1, string effectTag2, int typeId, AVGEffectType type, bool isDelayOrSpeed = false)
	{
		AVGEffect effect = new AVGEffect ();
		if (aVGControllerEffect.Contains(effectTag2))
		{
			string tempSpeed = Between (aVGControllerEffect, effectTag1, effectTag2);
			if (tempSpeed.Contains(",")) {
				string[] tempEffectInfo = tempSpeed.Split (new string[]{ "," }, StringSplitOptions.None);
				effect.delay = Convert.ToSingle (tempEffectInfo [0]);
				effect.speed = Convert.ToSingle (tempEffectInfo [1]);
			} else {
				if (isDelayOrSpeed) {
					effect.delay = Convert.ToSingle (Between (aVGControllerEffect, effectTag1, effectTag2));
				} else {
					effect.speed = Convert.ToSingle (Between (aVGControllerEffect, effectTag1, effectTag2));
				}
			}
		}
		effect.type = type;
		effect.typeId = typeId;
		if (typeId == 1) {
			currentLine.backgroundInfo.listEffect1.Add (effect);
		} else if (typeId == 2) {
			currentLine.backgroundInfo.listEffect2.Add (effect);
		}
	}
    /// <summary>
    /// Starts a line. Empty voice slots are skipped. Slots 0 and 1 (BGM and the first SE) go
    /// through Invoke with their voiceDelay and reach InvokeVoicePlay as arrObject[0]. Higher slots
    /// play at once on the extra SE players. The background controller then takes the line's
    /// backgroundInfo, and the rest of the line proceeds from effect callbacks.
    /// </summary>
    void PlayOneLine()
    {
		for (int i = 0; i < currentNode.Value.arrVoiceProperty.Length; i++) {
			if (currentNode.Value.arrVoiceProperty [i] != null) {
				VoiceProperty voiceP = currentNode.Value.arrVoiceProperty [i];
				if (i < 2) {
					Invoke (InvokeVoicePlay, voiceP.voiceDelay, false, voiceP);
				} else {
					PlayAudioAVGEffect (i - 2, voiceP.voiceName);
				}
			}
		}
		backgroundController.UpdateBackgroundImage (currentNode.Value.backgroundInfo);
    }

	void PlayAudioAVGEffect(int playerId, string name)
	{
		// Extra SE cues are skipped entirely when sound effects are switched off in the
		// configuration.
		if (ConfigData.playEffect == false) {
			return;
		}
		arrSEAudioSource [playerId].Play (CommonAudioController.enumCueSheet.AVG.ToString(), name);
	}
	/// <summary>
	/// For BGM it plays the mapped track and, when voiceValue is non-zero, scales the starting
	/// volume. With currentBGMValue 0.8 and voiceValue 0.5, the volume becomes 0.4, and that is
	/// also the ramp target Update climbs to. SE cues go through PlayBattle with the same scaling
	/// of currentSEValue, which stays until DestoryAVG restores it.
	/// </summary>
	void InvokeVoicePlay(object[] arrObject)
	{
		VoiceProperty property = (VoiceProperty)arrObject [0];
		if (property.type == AVGVoiceType.BGM) {
			NDebug.Log ("播放音效" + property.voiceName, string.Empty);  
			CommonAudioController.PlayBGM (StringToAudioBGM (property.voiceName));
			if (property.voiceValue != 0) {
				CommonAudioController.SetBGMSoundVolume (currentBGMValue * property.voiceValue);
				maxBGMValue = currentBGMValue * property.voiceValue;
			}else{
				maxBGMValue = currentBGMValue;
			}
			if (property.SlowUpDuration != 0) {
				timeDuration = property.SlowUpDuration;
				canChangeValue = true;
			}
		} else if (property.type == AVGVoiceType.SE) {
			CommonAudioController.PlayBattle (StringToAudioBT (property.voiceName));
			if (property.voiceValue != 0) {
				CommonAudioController.SetSoundVolume(currentSEValue * property.voiceValue);
			}
		}
    }
    /// <summary>
    /// Fields of the BGM fade-in ramp: time elapsed, target volume, total duration and whether a
    /// ramp is running.
    /// </summary>
    float timeDelta = 0;
	double maxBGMValue;
	float timeDuration;
	bool canChangeValue;
    /// <summary>
    /// Runs the ramp from 0 to maxBGMValue over timeDuration. With a 2 s duration and a 0.4 target,
    /// the volume is 0.2 after 1 s. Mathf.Lerp clamps its factor, so once the time is reached it
    /// sits at 0.4 and the fields reset.
    /// </summary>
    void Update()
    {
		if (canChangeValue == false) {
			return;
		}
		timeDelta += UnityEngine.Time.deltaTime;
		double value = Mathf.Lerp (0,(float) maxBGMValue, timeDelta / timeDuration);
		CommonAudioController.SetBGMSoundVolume (value);
		if (timeDelta >= timeDuration) {
			canChangeValue = false;
			timeDelta = 0;
			maxBGMValue = 0;
			timeDuration = 0;
		}
    }

	#region 用来获取特定字符串之间字符串的方法
	/// <summary>
	/// 用来获取特定字符串之间字符串的方法
	/// </summary>
	/// <param name="str">字符串</param>
	/// <param name="leftstr">字符串左边特定字符</param>
	/// <param name="rightstr">字符串右边特定字符</param>
	/// <returns>返回字符串</returns>
	string Between(string str, string leftstr, string rightstr){
		// Between("<BGM>a</BGM>", "<BGM>", "</BGM>") finds begin = 0 + 5 = 5 and end = 6,
		// returning "a"; the right marker is searched only after the left one, using its first
		// occurrence.
		int begin = str.IndexOf (leftstr) + leftstr.Length;//取得左侧字符串的起始位置
		int end = str.IndexOf (rightstr, begin);//取得右侧的字符串起始位置
		string result= str.Substring(begin,end - begin);//截取字符串，返回中间的字符串
		return result;
	}
	#endregion

	#region 对话框控制
	/// <summary>
	/// Only cleared here, when a Translation effect finishes; while it is set, DialogueShowContent
	/// will not close the box after the last page.
	/// </summary>
	public bool isTranslationPlaying;
	/// <summary>
	/// Clicks do nothing until InitDialogueContent has set canDialoguePlay, and closing the box
	/// clears it again.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (canDialoguePlay) {
			DialogueShowContent ();		
		}
	}
		
	void DialogueEffectStart()
	{
		// An empty dialogue skips the box and goes straight to the close step, so type-1 effects
		// or the next line follow at once.
		if (currentNode.Value.content != string.Empty) {
			animatorAVGEffect.Play ("DialogueBoxIn");
			textDialogueName.text = currentNode.Value.dialogueName;
		} else {
			AnimatorEventDialogueBoxDisappear ();
		}
	}

	string[] arrAVGContent;
	/// <summary>
	/// "Hi+Bye" becomes the two pages "Hi" and "Bye". The first page starts typing before clicks
	/// are enabled.
	/// </summary>
	public void InitDialogueContent()
	{
		if (currentNode.Value.content.Contains ("+")) {
			arrAVGContent = currentNode.Value.content.Split (new string[]{ "+" }, StringSplitOptions.None);
		} else {
			arrAVGContent = new string[1];
			arrAVGContent [0] = currentNode.Value.content;
		}
		DialogueShowContent ();
		canDialoguePlay = true;
	}
	int currentContentId = 0;
	int currentWordCount = 0;
	bool isTypeWriterPlaying = false;
	bool canDialoguePlay = false;
	public Text textDialogueContent;
	public Text textDialogueName;
	/// <summary>
	/// A click while typing shows the whole current page and moves currentContentId on. A click
	/// after typing starts the next page, or, when none are left, resets the counters and plays
	/// DialogueBoxDisappear. With two pages: click mid-page 0 completes it, the next click types
	/// page 1, and a further click closes the box.
	/// </summary>
	public void DialogueShowContent()
	{
		if (isTypeWriterPlaying) {
			textDialogueContent.text = arrAVGContent [currentContentId++];
			ResetTypeWriter ();
		} else {
			if (currentContentId <= arrAVGContent.Length - 1) {
				isTypeWriterPlaying = true;
				textDialogueContent.text = string.Empty;
				CommonController.InvokeRepeating (TypeWriter, 0, currentNode.Value.SpeakSpeed == 0 ? 0.04f : currentNode.Value.SpeakSpeed, this);
				CommonAudioController.PlayBattle (AudioBT.TypeWriter);
			} else {
				if (isTranslationPlaying) {
					return;
				}
				currentContentId = 0;
				currentWordCount = 0;
				canDialoguePlay = false;
				animatorAVGEffect.Play ("DialogueBoxDisappear");
			}
		}
	}
	public void TypeWriter()
	{
		// Appends one character per tick. Past the end, it stops the repeat and advances the page
		// index, so the next click starts the next page or closes the box.
		if (currentWordCount <= arrAVGContent [currentContentId].Length - 1) {
			textDialogueContent.text += arrAVGContent [currentContentId].Substring (currentWordCount++, 1);
		} else {
			ResetTypeWriter ();
			currentContentId++;
		}
	}

	/// <summary>
	/// Stops the typing sound and cancels the repeating TypeWriter call that DialogueShowContent
	/// registered against this object.
	/// </summary>
	void ResetTypeWriter()
	{
		CommonAudioController.StopBattleAudioTriggerEvent (AudioSourceType.SoundSource);
		isTypeWriterPlaying = false;
		currentWordCount = 0;
		CommonController.CancelInvoke (this);
	}
	#endregion
	#region AnimationEventSection
	/// <summary>
	/// Type 0 fades the circle in from 0 to 1, and any other value fades it out, over 0.1 s. The
	/// rotation tween is set to one linear full turn per second, looping.
	/// </summary>
	public void AnimatorEventCircleTurnAround(int type)
	{
		TweenFade fade = transCircle.GetComponent<TweenFade> ();
		fade.to = type == 0 ? 1 : 0;
		fade.from = type == 0 ? 0 : 1;
		fade.usefrom = true;
		fade.toOriginal = false;
		fade.duration = 0.1f;
		fade.Play ();

		TweenRotate rotate = transCircle.GetComponent<TweenRotate> ();
		rotate.to = new Vector3 (0, 0, -360);
		rotate.duration = 1;
		rotate.loop = -1;
		rotate.easeType = Ease.Linear;
	}

	/// <summary>
	/// Clears the texts and schedules each type-1 effect after its delay. All effects share one
	/// animator, so the speed set last (0 meaning 1) applies. With no type-1 effects, the next line
	/// plays without removing portraits; otherwise CanEffectType1Continue advances later and
	/// removes them.
	/// </summary>
	public void AnimatorEventDialogueBoxDisappear()
	{
		bool flag = false;
		textDialogueContent.text = string.Empty;
		textDialogueName.text = string.Empty;
		foreach (AVGEffect effect in currentNode.Value.backgroundInfo.listEffect1) {
			flag = true;
			animatorAVGEffect.speed = effect.speed == 0 ? 1 : effect.speed;
			Invoke (InvokeEffect1, effect.delay, false, effect.type);
		}
		if (flag == false) {
			CanPlayNextNode (false);
		}
    }
	void InvokeEffect1(object[] arrObject)
	{
		// Effect types other than these four are ignored.
		switch ((AVGEffectType)arrObject[0])
		{
		case AVGEffectType.DestorySpark:
			DestorySpark ();
			break;
		case AVGEffectType.BlackMask1:
			animatorAVGEffect.Play ("BlackMask1");
		    break;
		case AVGEffectType.BlackPoint1:
			animatorAVGEffect.Play ("BlackPoint1");
		    break;
		case AVGEffectType.RunFast:
			animatorAVGEffect.Play ("RunFast");
		    break;
		}
	}

	/// <summary>
	/// Ends the scene: restores the volumes captured at start, stops SE and character audio,
	/// applies scene-specific BGM handling and clears the singleton. Unity's Destroy takes effect
	/// at the end of the frame, so the restore steps after it still run: re-enabling guide UI,
	/// cleaning resources and firing the performance-end event when a mission action is pending.
	/// </summary>
	public void DestoryAVG()
	{
		CommonAudioController.SetBGMSoundVolume (currentBGMValue);
		CommonAudioController.SetSoundVolume (currentSEValue);
		CommonAudioController.StopBattleAudioTriggerEvent (AudioSourceType.SoundSource);
		CommonAudioController.StopBattleAudioTriggerEvent (AudioSourceType.CharacterSource);
		DeploymentController.InitBGM ();

		if (Application.loadedLevelName == "IllustratedBook") {
			CommonAudioController.PlayBGM (AudioBGM.BGM_illustratedBook);
		}

		if(Application.loadedLevelName == "test"){
			CommonAudioController.StopBattleAudioTriggerEvent (AudioSourceType.BGMSource);
		}
		inst = null;
		Destroy (this.gameObject);
		if (Application.loadedLevelName == "Tutorial") {
			GameObject.Find ("ChiefDirector").GetComponent<Animator> ().SetTrigger ("PlayNext");
		}
		if (_tBaseUIInstance<GuideImageGuideController>.Instance) {
			_tBaseUIInstance<GuideImageGuideController>.Instance.gameObject.SetActive (true);
		}

		Transform tempCanvas = CommonController.MainCanvas.transform.Find ("GuideManager(Clone)");
		if (tempCanvas != null) {
			tempCanvas.gameObject.SetActive (true);
		}
		ResManager.ResClean ();
		if (GameData.missionAction != null) {
			DeploymentController.TriggerPlayPerformanceEndEvent (null);
		}

	}
	#endregion


    /// <summary>
    /// Names of type-1 effects go to CanEffectType1Continue and names of type-2 effects to
    /// CheckQueueAndPlayContinue; unknown names only reset the animator speed, which happens after
    /// every call.
    /// </summary>
    public void AnimationEventBackgoundEffectFinish(string aVGEffectType)
    {
        switch (aVGEffectType)
		{
		case "BlackMask1":
			CanEffectType1Continue (AVGEffectType.BlackMask1);
			break;
		case "RunFast":
			backgroundController.DestoryHitSeaCat ();
			CanEffectType1Continue (AVGEffectType.RunFast);
			break;
		case "DestorySpark":
			CanEffectType1Continue (AVGEffectType.DestorySpark);
			break;
		case "BlackPoint1":
			CanEffectType1Continue (AVGEffectType.BlackPoint1);
		    break;
		case "Fire":
			CheckQueueAndPlayContinue (AVGEffectType.Fire);
			break;
		case "BlackScale":
			CheckQueueAndPlayContinue (AVGEffectType.BlackScale);
			break;
		    case "BlackMask2":
			    CheckQueueAndPlayContinue (AVGEffectType.BlackMask2);
			    break;
		    case "BlackPoint2":
			    CheckQueueAndPlayContinue (AVGEffectType.BlackPoint2);
			    break;
		    case "BlackEyes":
			    CheckQueueAndPlayContinue (AVGEffectType.BlackEyes);
			    break;
		    case "Shake":
			    CheckQueueAndPlayContinue (AVGEffectType.Shake);
			    break;
		}
        animatorAVGEffect.speed = 1;
    }

	public void CheckQueueAndPlayContinue(AVGEffectType type)
	{
		// A line carrying a Destory effect ends the scene as soon as any of its type-2 animations
		// finishes.
		if (currentNode.Value.backgroundInfo.listEffect2.Exists (effect => effect.type == AVGEffectType.Destory) == true) {
			DestoryAVG ();

			return;
		}
		// Marking the effect finished comes first and may already start portraits and dialogue
		// before the background controller dequeues its next effect.
		Effect2FinishHanle (type);
		backgroundController.DequeueAVGBackgroundEffect ();
	}

	#region Effect
	/// <summary>
	/// Starts the dialogue only when no portrait of the line has pending effects in listEffect. It
	/// returns at the first portrait that still has some, and a line without portraits starts the
	/// dialogue straight away.
	/// </summary>
	public void PicEffectFinished(AVGEffectType type)//立绘特效
	{
		bool flag = false;
		if (currentNode.Value != null && currentNode.Value.arrPicInfo != null && currentNode.Value.arrPicInfo.Length > 0) {
			for (int i = 0; i < currentNode.Value.arrPicInfo.Length; i++) {
				if (currentNode.Value.arrPicInfo [i].listEffect.Count == 0) {
					flag = false;
				} else {
					flag = true;
				}
				if (flag) {
					return;
				}
			}
		}
		if (flag == false) {
			DialogueEffectStart ();
		}
	}

	public void Effect2FinishHanle (AVGEffectType type)//特效2播放结束后
	{
		
		// Translation only clears its flag and Scratch does nothing, so neither is removed from
		// listEffect2 here; every other type is removed and may release the portrait step.
		switch (type)
		{
		case AVGEffectType.Translation:
			isTranslationPlaying = false;
			break;
		case AVGEffectType.Scratch:
			break;
		default:
			RemoveEffectType2 (type);
			break;
		}
	}
	/// <summary>
	/// Removes every effect of the finished type. When none are left, it moves to the next line and
	/// removes the shown portraits.
	/// </summary>
	void CanEffectType1Continue(AVGEffectType type)//特效1播放结束后
	{
		currentNode.Value.backgroundInfo.listEffect1.RemoveAll (effect => effect.type == type);
		if (currentNode.Value.backgroundInfo.listEffect1.Count == 0) {
			CanPlayNextNode (true);
		}
	}

	public void RemoveEffectType2(AVGEffectType type)
	{
		if (currentNode.Value.backgroundInfo.listEffect2 != null && currentNode.Value.backgroundInfo.listEffect2.Count > 0) {
			currentNode.Value.backgroundInfo.listEffect2.RemoveAll (effect => effect.type == type);
		}

		CanEffectType2Continue ();
	}

	public void CanEffectType2Continue()
	{
		// Portraits are laid out only after the last type-2 effect of the line has been removed.
		if (currentNode.Value.backgroundInfo.listEffect2.Count == 0) {
			PicInfoDistribution ();
		}
	}

	/// <summary>
	/// flag stays true when every portrait was reused or faded, and then the dialogue starts at
	/// once. Creating any new controller clears it and leaves the dialogue start to later
	/// callbacks. It returns early, without starting the dialogue, when a controller already shows
	/// this exact PicInfo object.
	/// </summary>
	void PicInfoDistribution()
	{
		bool flag = true;
		for (int i = 0; i < currentNode.Value.arrPicInfo.Length; i++) {
			PicInfo currentPicInfo = currentNode.Value.arrPicInfo [i];
			if (listCommonAVGPicController.Exists (pic => pic.picId == currentPicInfo.picId && pic.picName == currentPicInfo.picName && pic.picPosition == currentPicInfo.picPosition && pic.picInfo == currentPicInfo)) {
				return; 
			}
			if (currentNode.Value.arrPicInfo.Length == 2) {
				// In the two-portrait layout, an entry with empty name and id fades out the
				// controller on its side ("L" for index 0, "R" otherwise).
				if (currentPicInfo.picName == string.Empty && currentPicInfo.picId == string.Empty) {
					AVGPicController tempCom1 = listCommonAVGPicController.Find (p => p.picPosition == (Convert.ToBoolean (i) ? "R" : "L"));
					if (tempCom1) {
						tempCom1.SlowInOrDisappear (false);
					}
					continue;
				}
				// A controller already on this side is updated if it has the same name, or else
				// faded out and replaced by a new one.
				if (listCommonAVGPicController.FindAll (pic => pic.picPosition == (Convert.ToBoolean (i) ? "R" : "L")).Count > 0) {
					AVGPicController currentpic = listCommonAVGPicController.Find (pic => pic.picPosition == (Convert.ToBoolean (i) ? "R" : "L"));
					if (currentpic.picName == currentPicInfo.picName) {
						currentpic.UpdatePic (currentPicInfo);
					} else {
						currentpic.SlowInOrDisappear (false);
						InstantiateNewAVGPicController (i);
						flag = false;
					}
				} else {
					// With nothing on this side, a centred controller with the same name is reused
					// through UpdatePic, so a character keeps its controller when the layout moves
					// from one portrait to two.
					if (listCommonAVGPicController.FindAll (pic => pic.picPosition == "M" && pic.picName == currentPicInfo.picName).Count > 0) {
						listCommonAVGPicController.Find (pic => pic.picPosition == "M" && pic.picName == currentPicInfo.picName).UpdatePic (currentNode.Value.arrPicInfo [i]);
					}else{
						InstantiateNewAVGPicController (i);
						flag = false;
					}
				}
			} else if (currentNode.Value.arrPicInfo.Length == 1) {
				if (currentPicInfo.picName != string.Empty && currentPicInfo.picId != string.Empty) {
					// For a single portrait, every shown portrait with a different name fades out.
					// A new controller is made when one of those sat in the same position, or when
					// no shown portrait has the same name.
					if (listCommonAVGPicController.Count == 0) {
						InstantiateNewAVGPicController (i);
						flag = false;
						break;
					}
					// Set once a same-name portrait was updated or a replacement was created, so
					// the fallback below adds a controller only when neither happened.
					bool isPicShown = false;
					for (int j = 0; j < listCommonAVGPicController.Count; j++) {
						if (listCommonAVGPicController [j].picName != currentPicInfo.picName) {
							listCommonAVGPicController [j].SlowInOrDisappear (false);
							if (listCommonAVGPicController [j].picPosition == currentPicInfo.picPosition) {
								InstantiateNewAVGPicController (i);
								flag = false;
								isPicShown = true;
							}
						} else {
							listCommonAVGPicController [j].UpdatePic (currentPicInfo);
							isPicShown = true;
						}
					}
					if (!isPicShown) {
						InstantiateNewAVGPicController (i);
						flag = false;
					}
				} else {
					// An empty single entry fades out the centred portrait, and the dialogue then
					// starts because flag is still true.
					if (currentPicInfo.picName == string.Empty && currentPicInfo.picId == string.Empty) {
						AVGPicController tempCom = listCommonAVGPicController.Find (p => p.picPosition == "M");
						if (tempCom) {
							tempCom.SlowInOrDisappear (false);
						}
						break;
					}
				}
			}
		}

		if (flag) {
			DialogueEffectStart ();
		}
	}

	/// <summary>
	/// Asks every AVGPicController under the portrait parent to remove itself.
	/// </summary>
	public void DestoryAllPic()
	{
		if (transformPicControllersFather.childCount != 0) {
		AVGPicController[] arrPic = transformPicControllersFather.GetComponentsInChildren<AVGPicController> ();
		for (int i = 0; i < arrPic.Length; i++) {
			arrPic [i].DesotrySelf ();
		}
		}
	}

	/// <summary>
	/// Moving past the last line ends the scene; only the type-1 effect path passes true to remove
	/// the portraits first.
	/// </summary>
	public void CanPlayNextNode(bool canDestoryAllPic)
	{
		currentNode = currentNode.Next;
		if (currentNode != null) {
			if (canDestoryAllPic) {
				DestoryAllPic ();
			}
			PlayOneLine ();
		} else {
			DestoryAVG ();
		}
	}

	/// <summary>
	/// i indexes the current line's arrPicInfo. Parenting with worldPositionStays false keeps the
	/// prefab's local layout under the parent.
	/// </summary>
	public void InstantiateNewAVGPicController(int i)
	{
		GameObject go = UnityEngine.Object.Instantiate (ResManager.GetObjectByPath ("UGUIPrefabs/AVG/PicController", ".prefab")) as GameObject;
		go.transform.SetParent (transformPicControllersFather, false);
		AVGPicController picController = go.GetComponent<AVGPicController> ();
		listCommonAVGPicController.Add (picController);
		picController.UpdatePic (currentNode.Value.arrPicInfo [i]);
	}

	public void StartSpark()
	{
		// The delay comes from the line's Spark entry in listEffect2, so the current line must
		// hold one.
		CommonController.Invoke (InvokeSpark, currentNode.Value.backgroundInfo.listEffect2.Find (effect => effect.type == AVGEffectType.Spark).delay, this,false);
	}

	void InvokeSpark()
	{
		GameObject go = UnityEngine.Object.Instantiate (prefabParticleSpark);
		go.transform.SetParent (gameObject.transform, false);
		goParticleSpark = go;
	}

	void DestorySpark()
	{
		// Stops emission and counts the DestorySpark effect as finished; when no spark exists,
		// nothing happens here.
		if (goParticleSpark) {
			goParticleSpark.GetComponent<ParticleSystem> ().Stop ();
			CanEffectType1Continue (AVGEffectType.DestorySpark);
		}
	}
	#endregion

	#region 特效标签映射
	public AudioBGM StringToAudioBGM(string name)
	{
		// Unknown names fall back to BGM_01, and some script names map to differently named
		// members, so "BGM_Frontline" gives BGM_02.
		AudioBGM type = AudioBGM.BGM_01;
		switch (name)
		{
		case "BGM_Brain":
			type = AudioBGM.BGM_Brain;
		    break;
		case "BGM_Truth":
			type = AudioBGM.BGM_Truth;
		    break;
		case "BGM_Battle":
			type = AudioBGM.BGM_Battle;
		    break;
		case "BGM_Boss":
			type = AudioBGM.BGM_Boss;
		    break;
		case "BGM_Room":
			type = AudioBGM.BGM_Room;
		    break;
		case "BGM_Victory":
			type = AudioBGM.BGM_Victory;
		    break;
		case "BGM_Sad":
			type = AudioBGM.BGM_Sad;
		    break;
		case "UI_top":
			type = AudioBGM.UI_top;
			break;
		case "BGM_Frontline":
			type = AudioBGM.BGM_02;
			break;
		case "BGM_Danger":
			type = AudioBGM.BGM_03;
			break;
		case "BGM_War":
			type = AudioBGM.BGM_04;
			break;
		case "BGM_Sneak":
			type = AudioBGM.BGM_MissionSelection;
			break;
		case "BGM_Sunshine":
			type = AudioBGM.BGM_Sunshine;
			break;
		case "BGM_Empty":
			type = AudioBGM.BGM_Empty;
			break;
		case "BGM_Pause":
			type = AudioBGM.BGM_PAUSE;
			break;
		case "BGM_UnPause":
			type = AudioBGM.BGM_UNPAUSE;
			break;
		case "bossbattle_loop":
			type = AudioBGM.GUN_bossbattledemo;
			break;
		case "BGM_SpecialOPS":
			type = AudioBGM.BGM_SpecialOPS;
			break;
		}
		return type;
	}
	private AudioBT StringToAudioBT(string name)
	{
		// Unknown names fall back to Alarm.
		AudioBT type = AudioBT.Alarm;
		switch (name)
		{
		case "Alarm":
			type = AudioBT.Alarm;
		    break;
		case "Gunfight":
			type = AudioBT.Gunfight;
		    break;
		case "Gunkill":
			type = AudioBT.Gunkill;
		    break;
		case "Reload":
			type = AudioBT.Reload;
		    break;
		case "Skip":
			type = AudioBT.Skip;
		    break;
		case "TypeWriter":
			type = AudioBT.TypeWriter;
		    break;
		}
		return type;
	}
	private int StringToAVGAudioId(string name)
	{
		// Enum.Parse is case-sensitive here and throws ArgumentException for a name that
		// AudioAVGEffect lacks.
		return (int)System.Enum.Parse (typeof(AudioAVGEffect), name);
	}
	#endregion
}

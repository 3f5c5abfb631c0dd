/*
 * A button that replays one story part. Init labels it "Part" plus id+1 (id 0 shows "Part1") and
 * hooks up OnClick. OnClick loads the part's script text, starts AVGController in playback mode on
 * the main canvas, then picks the background music.
 */
using UnityEngine.UI;
using UnityEngine;

public class IllustratedBookPlayAVGButtonController: _tBaseUIElement<IllustratedBookPlayAVGButtonController> {
    private int id;

    public string textScript;

    private AVGPlayBackInfo info;

    private Text textPartNum {
        get { return uiHolder.GetUIElement<Text>("textPart"); }
    }

    protected override void InitUIElements() {
    }
    public void Init(int id,string textScript,AVGPlayBackInfo info) {
        this.info=info;
        this.id=id;
        this.textScript=textScript;
  
        textPartNum.text=string.Format("Part{0}",id+1);
        gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
    }


    public void OnClick() {
        var textAsset=ResManager.GetObjectByPath("AVGTxt/"+textScript,".txt") as TextAsset;
        // With no script asset, the story is not started; if a mission result is pending, the
        // performance end event fires instead.
        if(textAsset==null) {
            if(GameData.missionResult!=null) {
                DeploymentController.TriggerPlayPerformanceEndEvent();
            }
            return;
        }
        AVGController.Instance.transform.SetParent(CommonController.MainCanvas.transform,false);
        AVGController.Instance.isPlayback=true;
        AVGController.Instance.InitializeData(textAsset);
        isExistBGM();
    }

  private void isExistBGM() {
    // Runs after InitializeData. It checks the first entry's voice properties and plays the first
    // BGM it finds; if there is none, it falls back to info.bgm.
    VoiceProperty[] arrVoice=AVGController.Instance.linkedListData.First.Value.arrVoiceProperty;
    bool isExist=false;
    for(int i=0;i<arrVoice.Length;i++) {
      if(arrVoice[i]!=null&&arrVoice[i].type==AVGVoiceType.BGM) {
        isExist=true;
        PlayAVGBGM(arrVoice[i]);
        break;
      }
    }
    if(isExist==false) {
      VoiceProperty vp=new VoiceProperty();
      vp.voiceName=info.bgm;
      PlayAVGBGM(vp);
    }
  }

  private void PlayAVGBGM(VoiceProperty voiceProperty) {
    CommonAudioController.PlayBGM(AVGController.Instance.StringToAudioBGM(voiceProperty.voiceName));
    // A voiceValue of 0 leaves the BGM volume unchanged; otherwise the configured BGM volume is
    // multiplied by it.
    if(voiceProperty.voiceValue!=0) {
      CommonAudioController.SetBGMSoundVolume(ConfigData.BGMValue*voiceProperty.voiceValue);
    }
  }
}

/*
 * Plays one UI sound through CommonAudioController, either at Start or when Play is called,
 * waiting Delay seconds if it is non-zero.
 */
using UnityEngine;

public class AudioUIsound : MonoBehaviour
{
    public AudioUI Sound = AudioUI.UI_b_default;   // 类型
    public float Delay;    // 延迟
    public bool PlayWhenStart;  // 是否开始时播放

	void Start ()
	{
        if (this.PlayWhenStart)
        {
            this.Play();
        }
	}


    public void Play()
    {
        if (Delay == 0)
        {
            CommonAudioController.PlayUI(Sound);
        }
        else
        {
            // The method name is passed as a string, so PlaySoundDelay must keep exactly this
            // name.
            this.Invoke("PlaySoundDelay", this.Delay);
        }
    }

    public void PlaySoundDelay()
    {
        CommonAudioController.PlayUI(Sound);
    }
}

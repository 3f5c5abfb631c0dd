/*
 * Animates a glitch-style effect on the material of this object's UI Image and switches that
 * material between two shaders. ShowOriginal picks the shader from currentEffect.
 * ShowMessageEffect starts the PlayEffect coroutine, which switches to the effect shader and loads
 * the scan textures and color. The coroutine then alternates randomized distortion with still
 * pauses each frame until its duration runs out, and finally writes resting values. Both paths set
 * _UseClip to match whether the parent has a RectMask2D.
 */
using UnityEngine;
using System.Collections;

public class PicControlEffect : MonoBehaviour {

    public Effect currentEffect;

    public enum Effect
    {
        Original = 0,
        Tongxun = 1,
    }

    public Texture2D LineTex;
    public Texture2D ScanTex;
    public Color ScanColor;
    public float ScanDistance = 1;
    public float ScanSpeed = 1;
    [Range(0, 1)]
    public float ScanDisturb = 0.01f;

    public void ShowMessageEffect(float invokeTime = 0f,float time = 0.3f, float power = 0.1f, float ratemin = 0.8f, float ratemax = 1.6f, float stopTime = 0.7f)
    {
        StartCoroutine(PlayEffect(time, power, ratemin, ratemax, stopTime));
    }

    public void ShowOriginal()
    {
        Material mat = transform.GetComponent<UnityEngine.UI.Image>().material;
        // currentEffect chooses the shader. _UseClip becomes 1 only when the parent has a
        // RectMask2D, and is left untouched when there is no parent.
        switch (currentEffect)
        {
            case Effect.Original:
                mat.shader = Shader.Find("Unlit/UGUITexComplex");
                if (transform.parent != null)
                {
                    if (transform.parent.GetComponent<UnityEngine.UI.RectMask2D>() != null)
                        mat.SetFloat("_UseClip", 1);
                    else
                        mat.SetFloat("_UseClip", 0);
                }
                break;
            case Effect.Tongxun:
                mat.shader = Shader.Find("Unlit/UGUITexEffect");
                if (transform.parent != null)
                {
                    if (transform.parent.GetComponent<UnityEngine.UI.RectMask2D>() != null)
                        mat.SetFloat("_UseClip", 1);
                    else
                        mat.SetFloat("_UseClip", 0);
                }
                break;
        }
    }

    private IEnumerator PlayEffect(float time,float power,float ratemin,float ratemax,float stopTime)
    {
        Material mat = transform.GetComponent<UnityEngine.UI.Image>().material;
        // A missing material ends the coroutine before currentEffect or any shader value changes.
        if (mat == null)
            yield break;
        // Setting currentEffect here makes a later ShowOriginal call keep the effect shader.
        currentEffect = Effect.Tongxun;
        mat.shader = Shader.Find("Unlit/UGUITexEffect");
        if (transform.parent != null)
        {
            if (transform.parent.GetComponent<UnityEngine.UI.RectMask2D>() != null)
                mat.SetFloat("_UseClip", 1);
            else
                mat.SetFloat("_UseClip", 0);
        }
        mat.SetTexture("_LineTex", LineTex);
        mat.SetTexture("_ScanTex", ScanTex);
        mat.SetFloat("_ScanDistance", ScanDistance);
        mat.SetColor("_ScanColor", ScanColor);
        mat.SetFloat("_ScanSpeed", ScanSpeed);
        // The inspector value is scaled down a hundredfold, so 0.01 reaches the shader as 0.0001.
        mat.SetFloat("_ScanDisturb", ScanDisturb * 0.01f);
        // The loop cycles through three phases: jitter for time1 seconds, hold still for stopTime
        // seconds, then draw a new time1. With the defaults (time 0.3, ratemin 0.8), the whole run
        // ends inside the first jitter phase.
        float time1 = Random.Range(ratemin, ratemax);
        float time2 = stopTime;
        while (time > 0f)
        {
            time -= Time.deltaTime;
            if (time1 > 0)
            {
                time1 -= Time.deltaTime;
                mat.SetFloat("_MoveX", Random.Range(1.4f, 1.8f) * power);
                mat.SetFloat("_LineYMove", Random.Range(-5f, 5f) * power);
                mat.SetFloat("_LineYPower", Random.Range(1f, 2.5f) * power);
                Vector4 offset = new Vector4(Random.Range(-0.09f, 0.09f), Random.Range(-0.02f, 0.04f), Random.Range(-0.1f, 0.2f), Random.Range(-0.04f, 0.02f));
                mat.SetVector("_OffsetGB", offset * power);

                Vector4 offsetR = new Vector4(Random.Range(-0.09f, 0.09f),Random.Range(-0.02f,0.04f), 0, 0);
                mat.SetVector("_OffsetR", offsetR * power);

                mat.SetFloat("_Step", Random.Range(120, 260));
            }
            else if (time2 > 0)
            {
                time2 -= Time.deltaTime;
                mat.SetFloat("_MoveX", 0f);
                mat.SetVector("_OffsetGB", Vector4.zero);
                mat.SetVector("_OffsetR", Vector4.zero);

            }
            else
            {
                // This reset frame writes no shader values; the next frame starts a new jitter
                // phase.
                time1 = Random.Range(ratemin, ratemax);
                time2 = stopTime;
            }
            // Yielding a plain value resumes on the next frame, so deltaTime is subtracted once
            // per frame.
            yield return 2;
        }
        // These resting values leave the effect shader in place rather than restoring the original
        // shader.
        mat.SetVector("_OffsetGB", Vector4.zero);
        mat.SetVector("_OffsetR", Vector4.zero);
        mat.SetFloat("_MoveX", 0f);
        mat.SetFloat("_Step", 10f);
        mat.SetFloat("_LineYMove", -0.5f);
    }

}

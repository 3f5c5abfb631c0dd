/*
 * Pulses a UI Graphic's colour between its colour at start and targetColor, breathePeriod seconds
 * per direction. StartBreathe records the start colour and runs a single coroutine, and EndBreathe
 * stops it and restores that colour.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Graphic))]
public class GraphicBreathe : MonoBehaviour
{
	private UnityEngine.UI.Graphic image;

    public float breathePeriod = 2f;

    public Color targetColor = Color.white;

    private Color sourceColor;

    private Color originalColor;

    private UnityEngine.Coroutine coroutine;

	public bool autoStart;

	private UnityEngine.UI.Graphic Image
	{
        get
        {
            if (image == null)
            {
                // Any Graphic is looked up here, matching the required component.
                image = GetComponent<UnityEngine.UI.Graphic>();
            }
            return image;
        }
	}

	private void Awake()
	{
		if (this.autoStart)
		{
			this.StartBreathe();
		}
	}

    public void StartBreathe()
    {
        // A second call while running keeps the first coroutine and its recorded colours.
        if (this.coroutine == null)
        {
            this.sourceColor = this.Image.color;
            this.originalColor = this.Image.color;
            this.coroutine = base.StartCoroutine(this.Breathe());
        }
    }

    public void EndBreathe()
    {
        // The field is set only once StartBreathe has read the colour, so before that nothing is
        // restored.
        if (this.image != null)
        {
            this.image.color = this.originalColor;
        }
        if (this.coroutine != null)
        {
            base.StopCoroutine(this.coroutine);
            this.coroutine = null;
            if (this.sourceColor != this.originalColor)
            {
                this.targetColor = this.sourceColor;
            }
        }
    }

    private IEnumerator Breathe()
    {
        while (true)
        {
            float t = 0f;
            while (t < this.breathePeriod)
            {
                // t / breathePeriod goes from 0 toward 1; with a period of 2 and 0.5 second frames
                // the colour is set at 0, 0.25, 0.5 and 0.75 of the way.
                this.Image.color = Color.Lerp(this.sourceColor, this.targetColor, t / this.breathePeriod);
                t += Time.deltaTime;
                yield return 0;
            }
            // Swaps the ends so the next pass fades back; EndBreathe restores targetColor
            // afterwards.
            Color tmpColor = this.sourceColor;
            this.sourceColor = this.targetColor;
            this.targetColor = tmpColor;
        }
    }
}

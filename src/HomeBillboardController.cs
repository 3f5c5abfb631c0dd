/*
 * Scrolls a billboard's strings leftward, one at a time and in a loop, alternating between two
 * Text objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeBillboardController:MonoBehaviour
{
	public string[] arrContent;
	public Text text1;
	public Text text2;
	private Text currentText;
	private int currentIndex;
	private int currentLength;
	void Awake()
	{
		currentText = text2;
		// Starting at the last index makes the first Roll wrap round to index 0.
		currentIndex = arrContent.Length-1;
		Roll();
	}
	void Roll()
	{
		if(currentIndex<arrContent.Length-1)
		{
			currentIndex++;
		}
		else
		{
			currentIndex = 0;
		}
		// Integer division makes this true only for indexes 0 and 1.
		if(currentIndex/2==0)
		{
			currentText.transform.localPosition = new Vector3(512, 0, 0);
			currentText = text1;
		}
		else
		{
			currentText.transform.localPosition = new Vector3(512, 0, 0);
			currentText = text2;
		}
		currentText.text = arrContent[currentIndex];
		currentLength = currentText.text.Length;
	}
	void FixedUpdate()
	{
		float x = currentText.transform.localPosition.x-2;
		currentText.transform.localPosition = new Vector3(x,0,0);
		// A 10-character string rolls over once x drops below -962, which is 737 steps from x=512.
		if(x<-(512+currentLength*45))
			Roll();
	}
}

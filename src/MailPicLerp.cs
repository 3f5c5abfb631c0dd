/*
 * Each frame slides the picture from x 500 toward -205 and raises its alpha from 0. Once alpha
 * reaches 1, the dialogue is shown once; after that, a left click hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailPicLerp : MonoBehaviour {

	private float positionLerpTime = 0;
	private float picALerpTime = 0;
	private RectTransform pic;
	private Image picA;
	public float positionSpeed , picALerpSpeed ;
	public GameObject mailDialogue;
	private bool isDialogueShow;
	// Use this for initialization
	void Start () {
		pic = this.transform.GetComponent<RectTransform>();
		picA = this.transform.GetComponent<Image>();
		pic.localPosition = new Vector2(500,this.transform.localPosition.y);
		picA.color = new Color(1,1,1,0);
		// This overwrites any inspector value, so the slide lasts about 1/1.4 ≈ 0.71 s.
		// picALerpSpeed keeps its set value and gives the fade's length in seconds.
		positionSpeed = 1.4f;
		picALerpTime = 0;
		positionLerpTime = 0;
		isDialogueShow = false;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 vec  = pic.localPosition;
		// Mathf.Lerp clamps its time to 1, so the last step lands exactly on -205 and ends further
		// movement.
		if(vec.x > -205)
			pic.localPosition = new Vector2(Mathf.Lerp(500, -205, positionLerpTime += Time.deltaTime*positionSpeed),this.transform.localPosition.y);
		if(picA.color.a < 1 )
		{
			picA.color = new Color(1,1,1,Mathf.Lerp(0, 1, picALerpTime += Time.deltaTime / picALerpSpeed));
		}
		else  if(!isDialogueShow)
		{
			mailDialogue.SetActive(true);
			isDialogueShow = true;
		}
		else if(Input.GetMouseButtonDown(0)&& isDialogueShow)
		{
			mailDialogue.SetActive(false);
		}
	}
}

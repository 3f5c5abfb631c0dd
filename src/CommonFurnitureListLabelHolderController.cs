/*
 * Placeholder for one list slot that creates its furniture label only once the slot comes near the
 * main camera's view. Every quarter second it checks the viewport height, hiding the label outside
 * the band from -0.25 to 1.25 and creating or showing it inside. Init stores the data so a label
 * created later can use it.
 */
using UnityEngine;

public class CommonFurnitureListLabelHolderController : MonoBehaviour {
	public FurnitureUnUse fuUnuseInfo;
	public CommonFurnitureListLabelController currentLabel;
	private float checkTime;
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Init the specified fuUnuseInfo.
	/// </summary>
	/// <param name="fuUnuseInfo">Fu unuse info.</param>
	public void Init(FurnitureUnUse fuUnuseInfo){
		this.fuUnuseInfo = fuUnuseInfo;
		// With no label yet, the data is only stored and is applied when CheckPos creates the
		// label.
		if (currentLabel != null) {
			currentLabel.UpdateInfo (fuUnuseInfo);
		}
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide(){
		if (currentLabel != null) {
			currentLabel.gameObject.SetActive (false);
		}
	}

	void CheckPos(){
		Vector3 pos = Camera.main.WorldToViewportPoint(this.transform.position);
		//初始化时更改了位置信息会导致data的位置错位--
		if (pos.y > 1.25f || pos.y < -0.25f) {
			Hide ();
		} else if(currentLabel == null) {
			currentLabel 
				= GameObject.Instantiate ((GameObject)ResManager.GetObjectByPath ("UGUIPrefabs/Common/FurnitureListLabel",".prefab"))
					.GetComponent<CommonFurnitureListLabelController> ();
			currentLabel.transform.SetParent (this.transform, false);
			currentLabel.transform.localPosition = Vector3.zero;
			currentLabel.UpdateInfo (fuUnuseInfo);
		} else {
			currentLabel.gameObject.SetActive (true);
		}
	}
	// Update is called once per frame
	void Update () {
		// checkTime starts at zero, so the first frame checks right away.
		if (checkTime < Time.time) {
			//检查位置信息,每0.25秒检查一次
			checkTime = Time.time + 0.25f;
			CheckPos ();
		}
	}
}

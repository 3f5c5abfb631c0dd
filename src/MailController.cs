/*
 * Lists the common mails and routes the actions on them. Start loads the NPC picture and then
 * either creates one list item per mail or shows a no-mail message. Items call OpenMail, which
 * hands off to the content view. The content view sets currentSelectedMail, which
 * RequestMailResource and RequestOneMail both act on. Their handlers either remove the claimed
 * item or display the fetched content.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class MailController : _tBaseUIInstance<MailController>
{
	public GameObject goList;
	public Transform mailHolder;
	public Text picDialogue;
	public Mail currentSelectedMail;
	public GameObject goMailNoMail;
	public GameObject mailContentController;
	public TweenPosition tweenPosition;

	public List<MailListItem> listMailItem = new List<MailListItem>();

    /// <summary>
    /// This is the NPC id looked up in LoadNPCPic; this class never reassigns it.
    /// </summary>
    private int currentNPCId = -1;

	public ExButton btnReturn {
		get {
			return uiHolder.GetUIElement<ExButton> ("Top/Return");
		}
	}
	
	protected override void InitUIElements(){}

    void Start()
	{
        LoadNPCPic();
		btnReturn.AddOnClickBack (null, AudioUI.UI_cancel);
		List<Mail> listShowMail = GameData.listMail.FindAll (Mail.predicateCommonMail (false));
		if(listShowMail.Count > 0)
		{
			CreateMail(listShowMail);
			return;
		}
        picDialogue.text = Data.GetLang(37031);
		goMailNoMail.SetActive(true);
	}		
	

	public void RequestMailResource()
	{
		currentSelectedMail.RequestMailResource(RequestMailResourceHandle, false);
	}

	/// <summary>
	/// After a claim, the handler destroys the item and removes it from listMailItem. It then
	/// closes the content view, shows the list and refreshes both the read markers and the top
	/// resource bar.
	/// </summary>
	private void RequestMailResourceHandle()
	{
		MailListItem mailItem = listMailItem.Find((MailListItem mmc) => {
			return mmc.mail.id == currentSelectedMail.id;
		});

		Destroy (mailItem.gameObject);
		listMailItem.Remove (mailItem);
		mailContentController.SetActive (false);
		goList.gameObject.SetActive (true);
		RefreshMailList ();
		CommonTopController.TriggerRefershResourceEvent ();
	}

	public void RequestOneMail()
	{
		currentSelectedMail.RequestOneMail(RequestOneMailHandle);
	}

	private void RequestOneMailHandle()
	{
		mailContentController.GetComponent<MailContentController>().ShowMailContent(currentSelectedMail);
	}

	public void RefreshMailList()
	{
		// The no-mail notice is only switched on here, never off.
		if(listMailItem.Count == 0)
			goMailNoMail.SetActive(true);
		foreach(MailListItem mailMailListItem in listMailItem)
		{
			if(!mailMailListItem.mail.ifRead)
			{
				mailMailListItem.goNotBeRead.SetActive(true);
				mailMailListItem.goBeRead.SetActive(false);
			}
			else
			{
				mailMailListItem.goNotBeRead.SetActive(false);
				mailMailListItem.goBeRead.SetActive(true);
			}
		}
	}
	
	public void CreateMail(List<Mail> listMail)
	{
			foreach(Mail mail in listMail)
			{
				//创建mailitem
				MailListItem mailListItem = Instantiate<GameObject>((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/UI/Mail", ".prefab", null)).GetComponent<MailListItem>();
				mailListItem.Init(mail,this);
				mailListItem.transform.SetParent(mailHolder,false);
				listMailItem.Add(mailListItem);
			}
			// Read mails are moved to the end, so unread ones stay first and keep their creation
			// order.
			foreach(MailListItem mail in listMailItem)
			{
				if(mail.mail.ifRead == true)
					mail.transform.SetAsLastSibling();
			}
			mailHolder.localPosition = new Vector3(0,-5000);
	}
	
	public void OpenMail(Mail mail)
	{
		mailContentController.GetComponent<MailContentController>().ShowMail(mail);
	}

    public void LoadNPCPic()
    {
		// The picture slides from x 480 to x 143 at y 389 over 0.8 s, starting from the from
		// value.
		tweenPosition.from = new Vector2(480, 389);
		tweenPosition.to = new Vector2(143, 389);
		tweenPosition.usefrom = true;
		tweenPosition.duration = 0.8f;
        tweenPosition.Play();
            
        NpcInfo data = GameData.listNpcInfo.GetDataById(currentNPCId);

		// The picture uses the stored skin id, which KalinaDetailController updates after a skin
		// change. It starts transparent and fades to full over 0.8 s.
		CommonPicController controller = CommonController.LoadBigPic(data.code, tweenPosition.transform,GameData.kalinaFavorInfo.currentSkinId);
		if(controller.imagePic != null)
		{
            controller.imagePic.color = new Color(1, 1, 1, 0);
			controller.SwitchDamaged(false);
			controller.GetComponent<Image>().DOFade(1, 0.8f).Play();
		}
    }

}

/*
 * One row in the mail list. Init stores the mail and its owning controller, then shows the title,
 * a remaining-time text and the read or unread marker. The time text uses the same unit rules as
 * the content view. A click asks the controller to open this mail.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailListItem : MonoBehaviour {

	public Mail mail;
	public Text textRestTime,textTitle;
	private MailController mailController;

	public GameObject goNotBeRead,goBeRead;

	private int restTime;

	public void Init(Mail mail,MailController parentController)
	{
		this.mail = mail;
		mailController = parentController;
		textTitle.text = mail.title;
		restTime = mail.endTime - GameData.GetCurrentTimeStamp();
		// restTime is computed before this check but is only used for the countdown branch.
		if(mail.endTime == 2100000000)
		{
			textRestTime.text = Data.GetLang(37030);
		}
		else
		if(restTime/86400 <= 1)
		{
			if(restTime/3600 <=1)
				textRestTime.text = "      "+Data.GetLang(1119) + (restTime/60).ToString() + Data.GetLang(1120);
			else
				textRestTime.text = "      "+Data.GetLang(1119) + (restTime/3600).ToString() + Data.GetLang(1121);
		}
		else
			textRestTime.text = "      "+Data.GetLang(1119) + (restTime/86400).ToString() + Data.GetLang(1122);
		if(!mail.ifRead)
		{
			goNotBeRead.SetActive(true);
			goBeRead.SetActive(false);
		}
		else
		{
			goNotBeRead.SetActive(false);
			goBeRead.SetActive(true);
		}

	}

	public void OnClickMail()
	{
		mailController.GetComponent<MailController>().OpenMail(mail);
	}

}

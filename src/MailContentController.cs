/*
 * Fills the open-mail view. ShowMail first handles an expired mail by removing it from the
 * controller's list and from the game data. If the mail's content is still null, it asks the
 * server for it; otherwise it calls ShowMailContent. ShowMailContent marks the mail read and shows
 * its text, attachment amounts and remaining time. OK forwards to MailController's claim request,
 * and Cancel returns to the list and refreshes the read markers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

public class MailContentController : MonoBehaviour {

	public GameObject goList,goMailResource,goMailButtonOK,goMailButton,goMailContent;
	public Text goMailPart,goMailGem,goMailMp,goMailMre,goMailAmmo,goMailCore,textContent,textTitle,textRestTime;
	
	private int restTime;
	
	public void ShowMailContent(Mail mail)
	{
		// The read flag is set in memory, and the mail id is saved under the LocalMail preference
		// key.
		mail.ifRead = true;
		Data.SetPlayerPrefStrings("LocalMail",mail.id.ToString());
		goList.SetActive(false);
		this.gameObject.SetActive(true);
		goMailButton.SetActive(true);
		goMailContent.SetActive(true);
		goMailResource.SetActive(true);
		textContent.text = mail.content;
		textTitle.text = mail.title;
		// The resource panel and the OK button are hidden only when every amount, list and the
		// skin are empty. The gun check below can turn OK back on while the panel stays hidden, so
		// a package holding only a gun shows OK without resources.
		if(mail.package.ammo == 0 && mail.package.core == 0 && mail.package.gem == 0 && mail.package.mp == 0 && mail.package.mre == 0 && mail.package.part == 0 && mail.package.listFurnitureInfo.Count == 0 && mail.package.gunSkinInfo == null && mail.package.listGiftPackage.Count == 0 && mail.package.listItemPackage.Count == 0 && mail.package.listEquipId.Count == 0)
		{
			goMailResource.SetActive(false);
			goMailButtonOK.SetActive(false);
		}
		else
		{
			goMailResource.SetActive(true);
			goMailButtonOK.SetActive(true);
		}
		if(mail.package.gunInfo != null)
			goMailButtonOK.SetActive(true);
		if(mail.package.listEquipId.Count != 0)
			goMailButtonOK.SetActive(true);
		if(mail.package.listItemPackage.Count>0)
			goMailButtonOK.SetActive(true);
		// For this exact endTime, a fixed text (language string 37030) replaces the countdown.
		if(mail.endTime == 2100000000)
		{
			textRestTime.text = Data.GetLang(37030);
		}
		else
		{
			restTime = mail.endTime - GameData.GetCurrentTimeStamp();
			// Integer division picks the unit. With 90000 s left, 90000/86400 = 1, so hours are
			// shown: 25. With 3000 s left, minutes are shown: 50. Values up to 7199 s stay in
			// minutes, because 7199/3600 = 1.
			if(restTime/86400 <= 1)
			{
				if(restTime/3600 <=1)
					textRestTime.text = "      "+Data.GetLang(1119) + (restTime/60).ToString() + Data.GetLang(1120);
				else
					textRestTime.text = "      "+Data.GetLang(1119) + (restTime/3600).ToString() + Data.GetLang(1121);
			}
			else
				textRestTime.text = "      "+Data.GetLang(1119) + (restTime/86400).ToString() + Data.GetLang(1122);
		}
		goMailPart.text = mail.package.part.ToString();
		goMailGem.text = mail.package.gem.ToString();
		goMailMp.text = mail.package.mp.ToString();
		goMailMre.text = mail.package.mre.ToString();
		goMailAmmo.text = mail.package.ammo.ToString();
		goMailCore.text = mail.package.core.ToString();
		// An empty body falls back to the package's string form.
		if(textContent.text == string.Empty)
		{
			textContent.text = mail.package.ToString();
		}
	}

	public void OnClickOK()
	{
		_tBaseUIInstance<MailController>.Instance.RequestMailResource ();
	}

	public void OnClickCancel()
	{
		this.gameObject.gameObject.SetActive(false);
		goList.gameObject.SetActive(true);
		_tBaseUIInstance<MailController>.Instance.RefreshMailList ();
	}

	public void ShowMail(Mail mail)
	{
		_tBaseUIInstance<MailController>.Instance.currentSelectedMail = mail;
		// An expired mail is not opened; its list item and its data entry are removed first.
		if(mail.endTime < GameData.GetCurrentTimeStamp())
		{
			CommonController.MessageBox(Data.GetLang(37032));
			MailListItem mailItem = _tBaseUIInstance<MailController>.Instance.listMailItem.Find((MailListItem mmc) => {
				return mmc.mail.id == mail.id;
			});
			Destroy(mailItem.gameObject);
			_tBaseUIInstance<MailController>.Instance.listMailItem.Remove(mailItem);
			GameData.listMail.Remove(mail);
			return;

		}

		// A null content means only the header is loaded. RequestOneMail fetches the rest, and its
		// handler then calls ShowMailContent.
		if(mail.content == null)
		{
			_tBaseUIInstance<MailController>.Instance.RequestOneMail();
		}
		else
		{
			ShowMailContent(mail);
		}
	}

	/// <summary>
	/// The amounts and the time are cleared when the view is hidden, so the next mail starts from
	/// blank fields.
	/// </summary>
	void OnDisable()
	{
		goMailPart.text = string.Empty;
		goMailGem.text = string.Empty;
		goMailMp.text = string.Empty;
		goMailMre.text = string.Empty;
		goMailAmmo.text = string.Empty;
		goMailCore.text = string.Empty;
		textRestTime.text = string.Empty;
	}
}

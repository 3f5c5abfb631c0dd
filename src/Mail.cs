/*
 * Represents one mailbox entry, built from server JSON whose values arrive as strings. Static
 * predicates sort mails into automatic, quest and common groups for listing. Opening a mail takes
 * two requests. RequestOneMail fetches exp, rewards and content into the instance, then
 * RequestMailResource claims the rewards, shows them in a message box and removes the mail from
 * GameData.listMail.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class Mail {
    public long id;
    public MailType type;
    public int exp;
    public int subId;
    public Package package;
    public string title;
    public string content;
    public int startTime;
    public int endTime;

    public List<EquipInfo> mailEquipInfoList = new List<EquipInfo>();

    public Mail(JsonData jsonData) {
        id = Convert.ToInt64((string)jsonData["id"]);
        subId = Convert.ToInt32((string)jsonData["sub_id"]);
        title = (string)jsonData["title"];
        endTime = Convert.ToInt32((string)jsonData["end_time"]);
        startTime = Convert.ToInt32((string)jsonData["start_time"]);
        // if_read arrives as text, is converted to an int and then to a bool, and goes through the
        // ifRead setter.
        ifRead = Convert.ToBoolean(Convert.ToInt32((string)jsonData["if_read"]));
        type = (MailType)Convert.ToInt32((string)jsonData["type"]);
        // equip_ids is a comma list of ids, each looked up in GameData.listEquipInfo. An id with
        // no match adds null, because List.Find returns default.
        if (jsonData["equip_ids"].String != string.Empty) {
            string[] arrEquipInfo = jsonData["equip_ids"].String.Split(',');
            for (int i = 0; i < arrEquipInfo.Length; ++i) {
                mailEquipInfoList.Add(GameData.listEquipInfo.Find(info => info.id == Convert.ToInt32(arrEquipInfo[i])));
            }
        }
    }

    private bool _ifRead = false;
    /// <summary>
    /// Once this is true it stays true. While it is false, each read asks
    /// Data.GetPlayerPrefStringsExists under "LocalMail" for this id, so a match there makes it
    /// true even if the server's if_read was 0.
    /// </summary>
    public bool ifRead {
        get { 
            if (!_ifRead) {
                _ifRead = Data.GetPlayerPrefStringsExists("LocalMail", id.ToString());
            } 
            return _ifRead;

        }
        set { _ifRead = value; }
    }

    public bool ifGet;

    public static Predicate<Mail> predicateAutoMail {
        get {
            return m => {
                return m.type == MailType.achievement || m.type == MailType.attendance || m.type == MailType.@event;
            };
        }
    }

    public static Predicate<Mail> predicateQuestMail {
        get {
            return m => {
                return m.type == MailType.dailyQuest || m.type == MailType.WeeklyQuest || m.type == MailType.main;
            };
        }
    }

    /// <summary>
    /// Common mails exclude the ten types listed and must already have started, meaning startTime
    /// is before now. With onlyNew set, they must also be unread.
    /// </summary>
    public static Predicate<Mail> predicateCommonMail(bool onlyNew = false) {
        return (
            m => m.type != MailType.dailyQuest
            && m.type != MailType.achievement
            && m.type != MailType.@event
            && m.type != MailType.carnivalTask
            && m.type != MailType.carnivalPrize
            && m.type != MailType.WeeklyQuest
            && m.type != MailType.main
            && m.type != MailType.attendance
            && m.type != MailType.sevenLogin
            && m.type != MailType.sevenPay
            && m.startTime < GameData.GetCurrentTimeStamp()
            && (
                onlyNew ? m.ifRead == false : true
            )
        );
    }

    private UnityAction handle;
    private bool callBackImmidiatly = false;
    /// <summary>
    /// An expired mail is removed locally and only a message box is shown, with handle passed to
    /// it. No request is sent.
    /// </summary>
    public void RequestMailResource(UnityAction handle, bool callBackImmidiatly = false) {
        this.handle = handle;
        if (endTime < GameData.GetCurrentTimeStamp()) {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.当前奖励已过期), handle, null);
            GameData.listMail.Remove(this);
            return;
        }
        this.callBackImmidiatly = callBackImmidiatly;
        var sb = new StringBuilder();
        var jw = new JsonWriter(sb);
        jw.WriteObjectStart();
        jw.WritePropertyName("mail_with_user_id");
        jw.Write(id);

        jw.WriteObjectEnd();

        ConnectionController.CreateConnection(RequestUrls.GetMailResource, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在收取奖励), sb, RequestMailResourceHandle);
    }

    /// <summary>
    /// Uses exp and package set by RequestOneMailHandle, so RequestOneMail must have completed
    /// first. The constructor never assigns package.
    /// </summary>
    private void RequestMailResourceHandle(WWW www) {
        GameData.userInfo.Exp += exp;
        package.GetPackage("mail", www.text);
        string tmpStr = string.Empty;
        string title = null;
        // Achievement mails also put their content above the reward list. Daily and weekly quest
        // mails use the content as the title.
        switch (type) {
            case MailType.achievement:
                title = Data.GetLang(LanguageConfig.ELANS_TYPE_MAIL.获得成就) + "：\n" + this.title;
                tmpStr += content + '\n';
                break;
            case MailType.montylyCard:
                title = Data.GetLang(LanguageConfig.ELANS_TYPE_MAIL.月卡奖励);
                break;
            case MailType.attendance:
                title = Data.GetLang(LanguageConfig.ELANS_TYPE_MAIL.签到成功) + "\n" + this.title;
                break;
            case MailType.dailyQuest:
                title = content;
                break;
            case MailType.WeeklyQuest:
                title = content;
                break;
            default:
                title = Data.GetLang(LanguageConfig.ELANS_TYPE_QUESTS.领取奖励);
                break;
        }
        tmpStr += package.ToString();
        GameData.listMail.Remove(this);
        // With callBackImmidiatly set, the caller's handle runs before the box opens and the box
        // gets no callback. Otherwise the box receives handle.
        if (callBackImmidiatly) {
            handle.Invoke();
            CommonController.MessageBox(tmpStr, null, title);
        } else {
            CommonController.MessageBox(tmpStr, handle, title);
        }
        CommonTopController.TriggerRefershResourceEvent();
    }

    public void RequestOneMail(UnityAction handle) {
        this.handle = handle;
        var sb = new StringBuilder();
        var jw = new JsonWriter(sb);
        jw.WriteObjectStart();
        jw.WritePropertyName("mail_with_user_id");
        jw.Write(id);
        jw.WriteObjectEnd();

        ConnectionController.CreateConnection(RequestUrls.GetOneMail, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在收取奖励), sb, RequestOneMailHandle);
    }

    private void RequestOneMailHandle(WWW www) {
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
        exp = jsonData["user_exp"].Int;
        package = new Package(jsonData);
        // content is filled only here, so achievement text in the reward box depends on this call.
        content = (string)jsonData["content"];
        handle.Invoke();
    }

}

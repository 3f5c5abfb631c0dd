/*
 * Popup listing the enemy kinds in a team. Show builds one entry per enemy character type, summing
 * the counts of rows with the same type, then fills the first four children with icon, level,
 * count and traits and fades the panel in. A boss entry takes child 0 and pushes the other types
 * to later slots; leftover slots are deactivated. The panel is a lazily created singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
public class DeploymentEnemyInfo : MonoBehaviour
{
    private static DeploymentEnemyInfo instance;
    public static DeploymentEnemyInfo Instance
    {
        get
        {
            if (instance == null)
            {
                // First access instantiates the prefab and parents it under the scene object named
                // Canvas, so that object must exist at that moment.
                instance = Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Deployment/EnemyInfo", ".prefab"))
                    .GetComponent<DeploymentEnemyInfo>();
                instance.transform.SetParent(GameObject.Find("Canvas").transform, false);
            }
            return instance;
        }
    }
    IconInfo bossInfo;
    Dictionary<int, IconInfo> currentTeamInfo = new Dictionary<int, IconInfo>();
    private bool show;
    List<int> infoKeys = new List<int>();
    void Analysis(int teamid, Belong belong)
    {
        bossInfo = null;
        currentTeamInfo.Clear();//每次刷新都要清除字典信息
        foreach (var row in GameData.dictTeamIdEnemyTeamInfo[teamid])
        {
            EnemyCharacterTypeInfo enemyCharacterTypeInfo = GameData.listEnemyCharacterTypeInfo.GetDataById(row.enemyTypeId);
            if (!currentTeamInfo.ContainsKey(enemyCharacterTypeInfo.id))
            {
                IconInfo info = new IconInfo();
                info.icon = enemyCharacterTypeInfo.code;
                // Shown level adds the belong and turn corrections to the row's base level, e.g.
                // level 5 with corrections +1 and +2 is shown as 8.
                info.name = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.等级_186) + (row.level + row.enemyTeamInfo.BelongLevelCorrect(belong) + row.enemyTeamInfo.TurnLevelCorrect).ToString();
                // Commas become line breaks so SetInfo can count the traits by lines.
                info.discribe = enemyCharacterTypeInfo.character.Replace(',', '\n');
                NDebug.Log("TeamiD" + teamid + "敌人ID" + enemyCharacterTypeInfo.id);
                info.num = row.number;
                // Boss types never enter the dictionary, so each boss row builds a fresh entry and
                // the last one read is kept, without summing counts.
                if (enemyCharacterTypeInfo.type == EnemyType.boss)
                    bossInfo = info;
                else
                    currentTeamInfo.Add(enemyCharacterTypeInfo.id, info);
            }
            else
                currentTeamInfo[enemyCharacterTypeInfo.id].num += row.number;

        }
        if (bossInfo != null)
        {
            // With a boss, the other types fill children from index 1 and stop once index passes
            // 3.
            SetInfo(transform.GetChild(0), bossInfo);
            int index = 1;
            foreach (var key in currentTeamInfo.Keys)
            {
                SetInfo(transform.GetChild(index), currentTeamInfo[key]);
                index++;
                if (index > 3)
                {
                    NDebug.LogError("当前队伍数据配置敌人ID种类大于4");
                    break;
                }
            }

            for (int i = index; i < 4; i++)
            {
                SetInfo(transform.GetChild(i), null);
            }
        }
        else
        {
            int index = 0;
            foreach (var key in currentTeamInfo.Keys)
            {
                SetInfo(transform.GetChild(index), currentTeamInfo[key]);
                index++;
                if (index > 4)
                {
                    NDebug.LogError("当前队伍数据配置敌人ID种类大于4");
                    break;
                }
            }

            for (int i = index; i < 4; i++)
            {
                SetInfo(transform.GetChild(i), null);
            }
        }
    }
    public void SetInfo(Transform child, IconInfo info)
    {
        if (info != null)
        {
            child.gameObject.SetActive(true);
            Texture2D texture = (Texture2D)ResManager.GetObjectByPath("Pics/Icons/Enemy/" + info.icon, ".png");
            // Without a texture the image is cleared and the error logged, but the rest of the
            // entry is still filled.
            if (texture != null)
                child.Find("Image").GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(texture.width / 2, texture.height / 2));
            else
            {
                NDebug.LogError("未找到" + info.icon + "对应头像资源");
                child.Find("Image").GetComponent<Image>().sprite = null;
            }
            child.Find("Text/Name").GetComponent<Text>().text = info.name;
            child.Find("Text/Quantity").GetComponent<Text>().text = "X" + info.num.ToString();
            child.Find("Text/Text").GetComponent<Text>().text = info.discribe;
            // One trait marker is enabled per line of the description, up to three; child 3 of
            // Trait shows the icon code as text.
            int traitnum = info.discribe.Split('\n').Length;
            child.Find("Text/Trait").GetChild(0).gameObject.SetActive(traitnum >= 1);
            child.Find("Text/Trait").GetChild(1).gameObject.SetActive(traitnum >= 2);
            child.Find("Text/Trait").GetChild(2).gameObject.SetActive(traitnum >= 3);
            child.Find("Text/Trait").GetChild(3).GetComponent<Text>().text = info.icon;
        }
        else
            child.gameObject.SetActive(false);
    }
    public void Show(int teamid, Belong belong)
    {
        if (teamid == 0) return;
        Analysis(teamid, belong);
        // A team whose only entry is a boss leaves the dictionary empty, so the panel is not shown
        // for it.
        if (currentTeamInfo.Count == 0) return;
        gameObject.SetActive(true);
        UITweenManager.PlayFadeTweens(transform, 0, 1, 0.3f, false);
    }
    public void Hide()
    {
        // Fades out over 0.3 seconds and deactivates the object only in the completion callback,
        // so it stays active during the fade.
        UITweenManager.PlayFadeTweens(transform, 1, 0, 0.3f, true, () => { transform.gameObject.SetActive(false); });
    }
    public class IconInfo
    {
        public string icon;
        public string name;
        public string discribe;
        public int num;
    }
}

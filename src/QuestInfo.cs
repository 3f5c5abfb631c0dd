/*
 * Describes one quest and works out its progress from the player's statistics. Quests that share a
 * type and period form a chain ordered by condition. Each quest opens only when the one before it
 * is accomplished.
 */
using System.Collections.Generic;

public class QuestInfo {
    public int id;
    public string title;
    public string content;
    public string questType;
    public PeriodType periodType;
    public int userExp;
    public int rewardCore;
    public int rewardMp;
    public int rewardGunInfoId;
    public string rewardItemIds;
    public int rewardAmmo;
    public int rewardMre;
    public int rewardPart;
    public int rewardGem;
    public int condition;

    /// <summary>
    /// Reads the daily or weekly statistic for questType, and any other period type counts as 0. A
    /// questType missing from the dictionary throws.
    /// </summary>
    public int count {
        get {
            int tmp = 0;
            switch (periodType) {
                case PeriodType.daily:
                    tmp = GameData.userInfo.dictionaryDailyStatistics[questType];
                    break;
                case PeriodType.weekly:
                    tmp = GameData.userInfo.dictionaryWeeklyStatistics[questType];
                    break;
            }
            return tmp;
        }
    }

    /// <summary>
    /// Finds the nearest lower step. With conditions 5, 10 and 20, the quest needing 20 gets the
    /// one needing 10, and the one needing 5 gets null.
    /// </summary>
    public QuestInfo preQuest {
        get {
            List<QuestInfo> tmpList = GameData.listQuestInfo.FindAll(qi => qi.questType == questType && qi.periodType == periodType && qi.condition < condition);
            if (tmpList.Count == 0)
                return null;
            QuestInfo tmpQ = tmpList[0];
            foreach (QuestInfo q in tmpList) {
                if (q.condition > tmpQ.condition)
                    tmpQ = q;
            }
            return tmpQ;
        }
    }

    public bool IsAccomplished {
        get {
            return count >= condition;
        }
    }

    public bool IsOpen {
        get {
            return null == preQuest || preQuest.IsAccomplished;

        }
    }
}

/*
 * Per-team level corrections. belongLevelCorrection holds one value per side, and
 * turn_levelcorrect maps a starting turn to a correction.
 */
using LitJson;
using System.Collections.Generic;

public class EnemyTeamInfo : tBaseData
{
	public int id;

	public int enemyLeaderId;

	public int[] belongLevelCorrection = new int[3];

	public Dictionary<int, int> turn_levelcorrect = new Dictionary<int, int>();

	public bool canBelongChangeLevel
	{
		get
		{
			// True when any of the three side corrections is nonzero.
			return this.belongLevelCorrection[0] != 0 || this.belongLevelCorrection[1] != 0 || this.belongLevelCorrection[2] != 0;
		}
	}

	public int BelongLevelCorrect(Belong belong)
	{
		switch (belong)
		{
		case Belong.friendly:
			return this.belongLevelCorrection[0];
		case Belong.neutral:
			return this.belongLevelCorrection[1];
		// Index 2 serves every belong value other than friendly and neutral.
		default:
			return this.belongLevelCorrection[2];
		}
	}

	public long GetID()
	{
		return (long)this.id;
	}

	public int TurnLevelCorrect
	{
		get
		{
			// Returns 0 when there is no active mission action, and also when no key is at or
			// below the current turn.
			if (GameData.missionAction == null)
			{
				return 0;
			}
			int num = 0;
			using (Dictionary<int, int>.KeyCollection.Enumerator enumerator = this.turn_levelcorrect.Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					int current = enumerator.Current;
					// Every key at or below the current turn overwrites num, so the result comes
					// from the matching key visited last. With keys 1→2 then 5→4 and turn 6, the
					// result is 4 if the keys enumerate in that order. The largest key is not
					// picked explicitly.
					if (GameData.missionAction.turn >= current)
					{
						num = this.turn_levelcorrect[current];
					}
				}
			}
			return num;
		}
	}
}

/// <summary>
/// Stores a start and end timestamp; inTime is true while the current game timestamp lies between
/// them, both ends included.
/// </summary>
public class BattleOpenTime
{
	public BattleOpenTime(){}
	public BattleOpenTime(int _type,int _startTime,int _endTime)
	{
		startTime = _startTime;
		endTime = _endTime;
	}
	public int startTime;
	public int endTime;
	public bool inTime
	{
		get {
			if(GameData.GetCurrentTimeStamp() >= startTime && GameData.GetCurrentTimeStamp() <= endTime) return true;
			return false;
		}
	}
}

/// <summary>
/// Plain data record with public fields for an event's text, condition, reward amounts, item and
/// equipment lists, and start and end times.
/// </summary>
public class EventInfo{
	public int id;
	public string code;
	public string title;
	public string content;
	public string condition;
	public int user_exp;
	public int gem;
	public int core;
	public int mp;
	public int ammo;
	public int mre;
	public int part;
	public int gun_id;
	public string item_ids;
	public string equip_ids;
	public int start_time;
	public int end_time;

}

/*
 * Exposes one tracking object through a static Instance that is set once, by the static
 * constructor, for the editor, Android and iPhone. Its virtual methods for register, login, role
 * creation and payment only write a log line, so overriding classes can forward them elsewhere.
 */
using UnityEngine;

public class TDAdTracking{

	public static TDAdTracking Instance {
		get {
			return _inst;
		}
	}
	protected static TDAdTracking _inst ;
	
	static TDAdTracking(){
		// On any other platform _inst stays null, so Instance returns null. Each of the three
		// branches builds this base class.
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			_inst = new TDAdTracking();
		} else if(Application.platform == RuntimePlatform.Android) {
			_inst = new TDAdTracking();
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_inst = new TDAdTracking();
		}
	}

	public virtual void Init() {
		NDebug.Log("TDAdTracking...... Init");
	}
	
	public virtual void OnRegister(string uid) {
		NDebug.Log("TDAdTracking...... OnRegister: " + uid);
	}
	
	public virtual void OnLogin(string uid) {
		NDebug.Log("TDAdTracking...... OnLogin: " + uid);
	}
	
	public virtual void OnCreateRole(string name) {
		NDebug.Log("TDAdTracking...... OnCreateRole: " + name);
	}
	
	public virtual void OnPay(string uid, string orderId, int amount, string currencyType, string payType, string itemId, int itemCount)
	{
		// Only the uid, order id and amount go into the log line; the other payment arguments are
		// not logged.
		NDebug.Log(string.Format("TDAdTracking...... OnPay, uid: {0}, orderId: {1}, amout: {2}", uid, orderId, amount));
	}
}

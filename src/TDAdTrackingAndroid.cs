/*
 * Forwards register, login, role creation and payment events to static methods of a Java adapter
 * class, passing the arguments unchanged. The Java class handle is created on first use and
 * cached. Init is not overridden, so it still only logs.
 */
using UnityEngine;

public class TDAdTrackingAndroid : TDAdTracking {
	private const string TD_CLASS = "com.eldadex.micasdk.TDAdTrackingAdapter";
	
	private AndroidJavaClass agent;
	private AndroidJavaClass Agent{
		get{
			if(agent == null){
				// Created on the first forwarded event and reused afterwards.
				agent = new AndroidJavaClass(TD_CLASS);
			}
			return agent;
		}
	}

	private static AndroidJavaClass javaUnity;
	private static AndroidJavaClass JavaUnity {
		get {
			if (javaUnity == null) {
				javaUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			}
			return javaUnity;
		}
	}

	public override void OnRegister(string uid) {
		Agent.CallStatic("onRegister", uid);
	}
	
	public override void OnLogin(string uid) {
		Agent.CallStatic("onLogin", uid);
	}
	
	public override void OnCreateRole(string name) {
		Agent.CallStatic("onCreateRole", name);
	}
	
	public override void OnPay(string uid, string orderId, int amount, string currencyType, string payType, string itemId, int itemCount) {
		Agent.CallStatic("onPay", uid, orderId, amount, currencyType, payType, itemId, itemCount);
	}
}

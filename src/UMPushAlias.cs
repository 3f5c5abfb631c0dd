/*
 * Groups string constants that each name a platform, plus "NONE". The class has no state or
 * methods, so callers use the constants without creating an instance.
 */
using UnityEngine;

public class UMPushAlias {
	public const string Sina = "SINA_WEIBO";
	public const string Tencent = "TENCENT_WEIBO";
	public const string QQ = "QQ";
	public const string WeiXin = "WEIXIN";
	public const string Baidu = "BAIDU";
	public const string RenRen = "RENREN";
	public const string Kaixin = "KAIXIN";
	public const string Douban = "DOUBAN";
	public const string Facebook = "FACEBOOK";
	public const string Twitter = "TWITTER";
	public const string None = "NONE";
}

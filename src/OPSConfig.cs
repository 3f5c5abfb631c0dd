/*
 * Loads the activity map configuration text asset the first time Instance is read and parses it
 * into one shared object. The object holds single-value strings, lists and dictionaries keyed by
 * campaign number. Each non-comment line is split on '|'. The first field picks the record kind,
 * and the remaining fields fill one of the nested structs, which is then added to its collection.
 * A line that fails to parse is logged and skipped, so the rest of the file still loads. Callers
 * read the public fields through Instance; once the object exists, the file is not read again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 活动界面配置
/// </summary>
public class OPSConfig {

	/// <summary>
	/// Created on the first Instance access and returned by every later call.
	/// </summary>
	private static OPSConfig instance;

    /// <summary>
    /// Filled in file order from OPSMainDeco lines; repeated values are kept.
    /// </summary>
    public List<string> OPSMainDeco = new List<string>();

	/// <summary>
	/// Keyed by campaign number from OPSMain lines. A second line with the same number throws in
	/// Add and is logged, and the first entry stays.
	/// </summary>
	public Dictionary<int, MainConfig> campaion_mainConfig = new Dictionary<int, MainConfig>();

	public Dictionary<int, CampaignTitleButtonConfig> campaion_TitleConfig = new Dictionary<int, CampaignTitleButtonConfig>();

    public Dictionary<int, CampaignTitleLinkConfig> campaion_LinkConfig = new Dictionary<int, CampaignTitleLinkConfig>();

	/// <summary>
	/// The outer key is the campaign and the inner key is the order field. A repeated order within
	/// one campaign is logged and dropped, like other duplicate keys.
	/// </summary>
	public Dictionary<int, Dictionary<int, CampaignTitleButtonConfigTip>> campaion_order_TitleTipConfig = new Dictionary<int, Dictionary<int, CampaignTitleButtonConfigTip>>();

	/// <summary>
	/// Keyed by the raw "campaign_sub" text, for example "3_2". A line with "3_02" would make a
	/// separate key even though it parses to the same numbers.
	/// </summary>
	public Dictionary<string, CampaignDetailConfig> camsub_DetailConfig = new Dictionary<string, CampaignDetailConfig>();

    /// <summary>
    /// Each campaign maps to its OPSCampaignDeco entries in file order, and a campaign can have
    /// several.
    /// </summary>
    public Dictionary<int, List<CampaignMapDecoConfig>> campaion_DecoConfig = new Dictionary<int,List<CampaignMapDecoConfig>>();

    #region CONFIG东西

    /// <summary>
    /// Single-value settings. When a key appears on several lines, the last one wins because each
    /// is a plain assignment.
    /// </summary>
    public string MissionSelectionTex;
    public string OPSLeftBG;
    public LeftConfig OPSLeftConfig;
    public string OPSNotice;
    public string OPSTime;
    public string OPSReturn;

    #endregion

    public struct MainConfig
    {
        /// <summary>
        /// 章节数
        /// </summary>
        public int campaion;
        /// <summary>
        /// 章节天气效果
        /// </summary>
        public string weather;
        /// <summary>
        /// 章节预制体路径
        /// </summary>
        public string prefabUrl;
    }

    public struct CampaignTitleButtonConfig
    {
        /// <summary>
        /// 章节数
        /// </summary>
        public int campaion;
        /// <summary>
        /// 章节是否默认激活
        /// </summary>
        public bool active;
        /// <summary>
        /// 章节预制体路径
        /// </summary>
        public string prefaburl;
    }

    public struct CampaignTitleButtonConfigTip
    {
        /// <summary>
        /// 章节数
        /// </summary>
        public int campaion;
        /// <summary>
        /// 顺序
        /// </summary>
        public int order;
        /// <summary>
        /// 章节预制体路径
        /// </summary>
        public string prefaburl;
    }

    public struct CampaignTitleLinkConfig
    {
        /// <summary>
        /// 章节数
        /// </summary>
        public int campaign;
        /// <summary>
        /// 章节预制体路径
        /// </summary>
        public string prefaburl;

        /// <summary>
        /// Built from four 0–255 components given in the file.
        /// </summary>
        public Color32 lineColor;
    }

	public struct CampaignDetailConfig
	{
		/// <summary>
		/// 章节数
		/// </summary>
		public int campaion;
        /// <summary>
        /// 节点数
        /// </summary>
        public int sub;
		/// <summary>
		/// 坐标
		/// </summary>
		public Vector2 coord;
		/// <summary>
		/// 章节预制体路径
		/// </summary>
		public string prefaburl;
	}

    public struct CampaignMapDecoConfig
    {
        public int campaion;
        /// <summary>
        /// True only when the file field is exactly "Up", with that case.
        /// </summary>
        public bool up;
        public string prefabUrl;
    }

    public struct LeftConfig
    {
        public Color color;
        public string texurl;
    }

	public static OPSConfig Instance
	{
		get
		{
			if (instance == null)
			{
				// The object is assigned before the asset is read, so the parse loop below fills
				// instance directly.
				instance = new OPSConfig ();
				TextAsset text1Asset = ResManager.GetObjectByPath("ProfilesConfig/ActivityMapConfig", ".txt") as TextAsset;
				if(null == text1Asset)
				{
					NDebug.LogError("活动配置表载入失败");
					return null;
				}
				// Lines can keep a trailing '\r' from CRLF files, and the Trim below removes it
				// before splitting. A line holding only "\r" is not Empty, but it trims to a
				// single empty field that matches no key.
				string[] str1 = text1Asset.text.Split ('\n');
				for (int i = 0; i < str1.Length; i++)
				{
					// Lines beginning with '/' are treated as comments.
					if(str1[i].StartsWith("/"))
						continue;
					if(str1[i] == string.Empty)
						continue;
					string[] str2 = str1[i].Trim ().Split ('|');
					// Each line has its own try, so a short line (IndexOutOfRange), a bad number
					// (FormatException) or a duplicate dictionary key loses only that line.
					try
					{

                        // For these single-value keys, fields after the second are ignored.
                        if (str2[0] == "MissionSelectionTex")
                        {
                            instance.MissionSelectionTex = str2[1];
                        }
                        else if (str2[0] == "OPSLeftBG")
                        {
                            instance.OPSLeftBG = str2[1];
                        }
                        else if (str2[0] == "OPSReturn")
                        {
                            instance.OPSReturn = str2[1];
                        }
                        else if (str2[0] == "OPSNotice")
                        {
                            instance.OPSNotice = str2[1];
                        }
                        else if (str2[0] == "OPSTime")
                        {
                            instance.OPSTime = str2[1];
                        }
                        else if (str2[0] == "OPSMain")
						{
							MainConfig mc;
							mc = new MainConfig();
							// Expected format: OPSMain|campaign|weather|prefab.
							mc.campaion = int.Parse(str2[1]);
							mc.weather = str2[2];
							mc.prefabUrl = str2[3];
							instance.campaion_mainConfig.Add(mc.campaion,mc);
						}
                        else if (str2[0] == "OPSMainDeco")
                        {
                            // Only the second field is used; the list accepts any number of these
                            // lines.
                            instance.OPSMainDeco.Add(str2[1]);
                        }
                        else if (str2[0] == "OPSCampaignDeco")
                        {
                            CampaignMapDecoConfig cdc;
                            cdc= new CampaignMapDecoConfig();
                            cdc.campaion = int.Parse(str2[1]);
                            cdc.up = str2[2] == "Up" ? true : false;
                            cdc.prefabUrl = str2[3];

                            if (!instance.campaion_DecoConfig.ContainsKey(cdc.campaion))
                            {
                                // The list is created on the first deco line for a campaign, and
                                // later lines append to it.
                                instance.campaion_DecoConfig.Add(cdc.campaion, new List<CampaignMapDecoConfig>());
                            }
                            instance.campaion_DecoConfig[cdc.campaion].Add(cdc);
                        }
                        else if (str2[0] == "OPSCampaignTitleLink")
                        {
                            CampaignTitleLinkConfig ctlc;
                            ctlc = new CampaignTitleLinkConfig();
                            ctlc.campaign = int.Parse(str2[1]);
                            ctlc.prefaburl = str2[2];
                            // For example, "255,128,0,255" gives a Color of (1, 0.502, 0, 1),
                            // which is converted to Color32 on assignment. All four components
                            // must be present, or the line fails.
                            ctlc.lineColor = new Color(float.Parse(str2[3].Split(',')[0])/255f, float.Parse(str2[3].Split(',')[1])/255f, float.Parse(str2[3].Split(',')[2])/255f, float.Parse(str2[3].Split(',')[3])/255f);
                            instance.campaion_LinkConfig.Add(ctlc.campaign, ctlc);

                        }
                        else if (str2[0] == "OPSCampaignTitleButton")
						{
							CampaignTitleButtonConfig ctbc;
							ctbc = new CampaignTitleButtonConfig();
							ctbc.campaion = int.Parse(str2[1]);
							// Case-sensitive, so "True" or "1" gives false.
							ctbc.active = str2[2] == "true"? true:false;
							ctbc.prefaburl = str2[3];
							instance.campaion_TitleConfig.Add(ctbc.campaion,ctbc);
						}
						else if (str2[0] == "OPSCampaignTitleButtonTip")
						{
							CampaignTitleButtonConfigTip ctbt;
							ctbt = new CampaignTitleButtonConfigTip();
							ctbt.campaion = int.Parse(str2[1]);
							ctbt.order = int.Parse(str2[2]);
							ctbt.prefaburl = str2[3];
							if(!instance.campaion_order_TitleTipConfig.ContainsKey(ctbt.campaion))
							{
								// The inner dictionary is created on the first tip for a campaign,
								// so tips for one campaign may appear anywhere in the file.
								instance.campaion_order_TitleTipConfig.Add(ctbt.campaion,new Dictionary<int, CampaignTitleButtonConfigTip>());
							}
							instance.campaion_order_TitleTipConfig[ctbt.campaion].Add(ctbt.order,ctbt);
						}
						else if (str2[0] == "OPSCampaignDetail")
						{
							CampaignDetailConfig cdc;
							cdc = new CampaignDetailConfig();
							// For example, "OPSCampaignDetail|3_2|120,-45|prefab" gives campaign
							// 3, sub 2 and coord (120, -45). Coordinates are parsed as ints, so
							// "1.5" fails the line.
							cdc.campaion = int.Parse(str2[1].Split('_')[0]);
                            cdc.sub = int.Parse(str2[1].Split('_')[1]);
							cdc.coord = new Vector2(int.Parse(str2[2].Split(',')[0]),int.Parse(str2[2].Split(',')[1]));
							cdc.prefaburl = str2[3];
							instance.camsub_DetailConfig.Add(str2[1],cdc);
						}
					}
					catch(Exception e)
					{
						// Logs the raw line with the exception message, and the loop continues
						// with the next line.
						NDebug.LogError("活动配置表数据配置有误" + str1[i]  + e.Message);
					}
				}
			}
			return instance;
		}
	}
}

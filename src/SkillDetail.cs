/*
 * Builds display strings for one skill effect. The title's marker character picks the number
 * format, and the current and next level values come from Skill.GetRealEffect called with false
 * and true.
 */
using System;
using UnityEngine;

public class SkillDetail
{
	public SkillDetail(string title, int type, Skill skill)
	{
		this.title = title;
		// A '%' anywhere in the title counts, but only the last character is dropped: "Damage%"
		// becomes "Damage". The order of the checks below means '%' takes priority over 's', and
		// 's' over 'f'.
		bool isPercent = title.Contains("%");
		bool isSeconds = title.EndsWith("s");
		bool isFlat = title.EndsWith("f");
		if (isPercent || isSeconds || isFlat)
		{
			this.title = title.Substring(0, title.Length - 1);
		}
		int detailType = type;
		// Only type 0 gets values, so any other type leaves currentLevel and nextLevel null.
		if (detailType != 0)
		{
			return;
		}
		if (isPercent)
		{
			this.currentLevel = skill.GetRealEffect(type, false).ToString("f0") + '%';
			this.nextLevel = skill.GetRealEffect(type, true).ToString("f0") + '%';
			return;
		}
		if (isSeconds)
		{
			this.currentLevel = skill.GetRealEffect(type, false).ToString("f1") + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.秒_200);
			this.nextLevel = skill.GetRealEffect(type, true).ToString("f1") + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.秒_200);
			return;
		}
		if (isFlat)
		{
			// Flat values are floored, so 12.9 shows as 12.
			this.currentLevel = Mathf.FloorToInt(skill.GetRealEffect(type, false)).ToString();
			this.nextLevel = Mathf.FloorToInt(skill.GetRealEffect(type, true)).ToString();
			return;
		}
		this.currentLevel = skill.GetRealEffect(type, false).ToString("f1");
		this.nextLevel = skill.GetRealEffect(type, true).ToString("f1");
	}

	public string title;

	public string currentLevel;

	public string nextLevel;
}

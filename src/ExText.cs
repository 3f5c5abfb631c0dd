/*
 * Text component carrying language fields; InitTextData fills the text from Data.GetLang with
 * mCurContentID, while the type-change and content-fetch hooks are empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ExText : Text
{
	public delegate void LansTypeChangeDelegate(int _lanType);

    public delegate void LansContentChangeDelegate(int _lanID, int _index);

	[SerializeField]
	public LanguageConfig.ELANS_TYPE mLansType;

    public int mStartID;

    public int mContentIndex;

    public int mCurContentID;

	public LansTypeChangeDelegate mLansChange;

	public LansContentChangeDelegate mLansContentChange;

	public string[] mLansGroup;

    private Text _cText;

    public Text mText
    {
        get
        {
            if (_cText == null)
            {
                _cText = GetComponent<Text>();
            }

            return _cText;
        }
    }

    public void InitTextData()
    {
		mText.text = Data.GetLang(mCurContentID);
    }

    public void InitTextComponent()
	{
		GetLansContent();
    }

    public void SetLansChangeType(int _lanType)
    {
    }

	public void GetLansContent()
	{
	}

    /// <summary>
    /// Shows mLansGroup[_index] up to its last underscore, so "Title_3" becomes "Title"; an index
    /// past the end or a null entry changes nothing, and _lanID is not read.
    /// </summary>
    public void SetLansContentChange(int _lanID, int _index)
    {
        if (_index < this.mLansGroup.Length && this.mLansGroup[_index] != null)
        {
            // An entry needs an underscore, since LastIndexOf's result becomes the Substring
            // length.
            int num = this.mLansGroup[_index].LastIndexOf('_');
            string text = this.mLansGroup[_index].Substring(0, num);
            this.mText.text = text;
        }
    }
}

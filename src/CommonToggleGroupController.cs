/*
 * Keeps the list of ExToggle components under this object and can switch them all off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 控制ExToggle的组
/// </summary>
public class CommonToggleGroupController : CommonButtonController
{
 
	void Awake ()
	{
		// Without an argument, GetComponentsInChildren skips inactive objects, so Awake collects
		// only active toggles and skips any already in the list.
		var it = GetComponentsInChildren<ExToggle> ();

		foreach (var i in it) 
		{
			if (!_listToggle.Contains (i))
				_listToggle.Add (i);
		}
	}

    public List<ExToggle> listToggle
	{
		get
		{
			// If the list is still empty, for example when read before Awake, it is filled with
			// all child toggles, inactive ones included.
			if(_listToggle.Count == 0)
			{
				var it = GetComponentsInChildren<ExToggle> (true);
				
				foreach (var i in it) 
				{
					_listToggle.Add (i);
				}
			}
			return _listToggle;
		}
	}

	private List<ExToggle> _listToggle = new List<ExToggle> ();

	public void ClearAll()
	{
		foreach (var it in listToggle) 
		{
			it.Switch(false);
		}
	}
}

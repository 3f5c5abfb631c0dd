/*
 * Tutorial UI instance with no elements to bind; text setup uses the base.
 */
using UnityEngine;

public class TutorialUIController : _tBaseUIInstance<TutorialUIController>
{
	protected override void InitUIElements()
	{
	}

	public override void InitExTextElement()
	{
		base.InitExTextElement ();
	}
}

/*
 * Shows one pooled floating damage number on the battle UI. Init clears the images, picks a sprite
 * set and shows up to four digits. It then starts tweens that drift the number, pop its first
 * child in and shrink it out, and fade each shown image. When the drift finishes, DestroySelf
 * hands the object back to controller.listTextPool. Lifetime, pop size and drift all grow with the
 * damage tier: below 10, below 100, below 1000, or higher.
 */
using DG.Tweening;
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

public class BattleDamageTextController : MonoBehaviour
{
	public Sprite[] arrSpriteText;
	public Sprite[] arrSpriteCritText;
	public Sprite[] arrSpriteBlockSprite;
	public Image imageD;
	public Image imageT;
	public Image imageH;
	public Image imageS;
	public Image imageMiss;
	public Image imageBlock;
	public Image imageBreakDown;
	public BattleUIDamageController controller;

	/// <summary>
	/// Every image is hidden first because a pooled instance keeps the state of its last use; only
	/// those needed for this hit are switched back on below.
	/// </summary>
	public void Init(int damage, bool isCrit, bool isMiss, ArmorDefenseType adType)
	{
		base.gameObject.SetActive(true);
		imageD.gameObject.SetActive(false);
		imageT.gameObject.SetActive(false);
		imageH.gameObject.SetActive(false);
		imageS.gameObject.SetActive(false);
		imageMiss.gameObject.SetActive(false);
		imageBlock.gameObject.SetActive(false);
		imageBreakDown.gameObject.SetActive(false);
		float num = delayTime(damage);
		Tween t = ShortcutExtensions.DOLocalMove(base.transform, base.transform.localPosition + MoveDistance(damage), num).Play();
		t.OnComplete(DestroySelf);
		Transform child = base.transform.GetChild(0);
		child.localScale = Vector3.zero;
		Tween t2 = ShortcutExtensions.DOScale(child, Scale(damage), 0.1f).Play();
		// The shrink starts at 0.2 s, once the 0.1 s pop-in is done, and lasts num - 0.1 s. So it
		// ends at num + 0.1 s, shortly after the move tween recycles the object.
		Tween t3 = ShortcutExtensions.DOScale(child, Vector3.zero, num - 0.1f);
		t3.SetDelay(0.2f);
		TweenSettingsExtensions.SetEase(t3, Ease.InQuart);
		TweenExtensions.Play(t3);
		// Crit hits use the crit sprites, and a None_Defense hit below swaps either set for the
		// block sprites. Each set is indexed by digit, so it needs at least ten sprites.
		Sprite[] array = (!isCrit) ? arrSpriteText : arrSpriteCritText;
		if (isMiss)
		{
			imageMiss.gameObject.SetActive(true);
			imageMiss.color = new Color(1f, 1f, 1f, 1f);
			Tween t4 = imageMiss.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f);
			t4.SetDelay(num - 0.5f);
			t4.Play();
		}
		else
		{
			switch (adType)
			{
			case ArmorDefenseType.None_Defense:
				array = arrSpriteBlockSprite;
				imageBlock.gameObject.SetActive(true);
				break;
			case ArmorDefenseType.Armor_Defense:
				imageBreakDown.gameObject.SetActive(true);
				break;
			case ArmorDefenseType.Armor_Defense_Crit:
				imageBreakDown.gameObject.SetActive(true);
				break;
			}
			// Digits are read right to left. Damage 2745 gives 5 here, 4 for tens, 7 for hundreds
			// and 2745 / 1000 = 2 for the last image. Each fade starts 0.5 s before the lifetime
			// ends.
			int num2 = damage % 10;
			imageD.gameObject.SetActive(true);
			imageD.sprite = array[num2];
			imageD.SetNativeSize();
			imageD.color = new Color(1f, 1f, 1f, 1f);
			Tween t5 = imageD.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f);
			t5.SetDelay(num - 0.5f);
			t5.Play();
			if (damage >= 10)
			{
				int num3 = damage % 100 / 10;
				imageT.gameObject.SetActive(true);
				imageT.sprite = array[num3];
				imageT.SetNativeSize();
				imageT.color = new Color(1f, 1f, 1f, 1f);
				t5 = imageT.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f);
				t5.SetDelay(num - 0.5f);
				t5.Play();
				if (damage >= 100)
				{
					int num4 = damage % 1000 / 100;
					imageH.gameObject.SetActive(true);
					imageH.sprite = array[num4];
					imageH.SetNativeSize();
					imageH.color = new Color(1f, 1f, 1f, 1f);
					t5 = imageH.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f);
					t5.SetDelay(num - 0.5f);
					t5.Play();
					if (damage >= 1000)
					{
						// Everything above the hundreds goes into this one image, clamped to the
						// set's last sprite, so 12345 does not try to index sprite 12.
						int num5 = damage / 1000;
						imageS.gameObject.SetActive(true);
						imageS.sprite = array[Mathf.Min(num5, array.Length - 1)];
						imageS.SetNativeSize();
						imageS.color = new Color(1f, 1f, 1f, 1f);
						t5 = imageS.DOColor(new Color(1f, 1f, 1f, 0f), 0.33f);
						t5.SetDelay(num - 0.5f);
						t5.Play();
					}
				}
			}
		}
	}

	/// <summary>
	/// Recycles instead of destroying: the object stays active, is moved far off-screen and is
	/// queued for reuse.
	/// </summary>
	public void DestroySelf()
	{
		base.gameObject.transform.position = new Vector3(10000f, 10000f, 10000f);
		controller.listTextPool.Enqueue(this);
	}

	/// <summary>
	/// Lifetime in seconds: 0.8 below 100, 1.0 below 1000, 1.2 otherwise.
	/// </summary>
	private float delayTime(float damage)
	{
		if (damage < 10f)
		{
			return 0.8f;
		}
		if (damage < 100f)
		{
			return 0.8f;
		}
		if (damage < 1000f)
		{
			return 1f;
		}
		return 1.2f;
	}

	private Vector3 Scale(float damage)
	{
		if (damage < 10f)
		{
			return Vector3.one * 1.2f;
		}
		if (damage < 100f)
		{
			return Vector3.one * 1.3f;
		}
		if (damage < 1000f)
		{
			return Vector3.one * 1.4f;
		}
		return Vector3.one * 1.8f;
	}

	private Vector3 MoveDistance(float damage)
	{
		// Integer Random.Range leaves out the maximum, so the base is x 30-49 and y 100-119.
		// Damage 500 with a base of (40, 110) becomes (48, 132).
		Vector3 a = new Vector3(UnityEngine.Random.Range(30, 50), UnityEngine.Random.Range(100, 120), 0f);
		if (damage < 10f)
		{
			return a * 0.8f;
		}
		if (damage < 100f)
		{
			return a * 1f;
		}
		if (damage < 1000f)
		{
			return a * 1.2f;
		}
		return a * 1.6f;
	}
}

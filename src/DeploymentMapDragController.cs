/*
 * Pans and zooms the deployment map from mouse drag, scroll wheel and two-finger pinch, and runs
 * scripted camera moves to and from an overview zoom. Position lives in targetPosition, an
 * unscaled value multiplied by basescale to place the map; zoom lives in the static scale, also
 * multiplied by basescale. UpdateScalePos clamps both against the map or background bounds after
 * each change, and most callers then raise DeploymentController's map update event so markers
 * follow. Static fields carry position, scale and overview state across scene loads: OnDestroy
 * saves them and Awake restores them while a mission action exists. RecordView must run before an
 * overview move for ReBackView to return to it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class DeploymentMapDragController : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
	public GameObject map;
	public GameObject Cross;
	/// <summary>
	/// Drag origin in screen pixels; OnDrag resets it after each step, so every frame adds only
	/// that frame's movement.
	/// </summary>
	private Vector2 startPointerPos;
	private bool isLerpMoving;
	private bool isScaling;
	private float startDistance;
	/// <summary>
	/// Map position before multiplying by basescale; UpdateScalePos clamps it so the map cannot be
	/// panned past its bounds.
	/// </summary>
	public Vector2 targetPosition;
	public Vector3 mapSize;
	public bool isDrag;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the team markers read isDrag through it.
	/// </summary>
	public static DeploymentMapDragController Instance;
	/// <summary>
	/// LastPos and LastScale are stored divided by basescale, so a restore on a screen of another
	/// aspect ratio is rescaled by that screen's basescale.
	/// </summary>
	public static Vector2 LastPos;
	public static Vector2 LastScale;
	private Image limitImage;
	private EventSystem eventSystem;
	private bool pointerDown;
	private Vector3 pointerDownPos;
	/// <summary>
	/// Duration shared by LerpBack, both LerpScale overloads and LerpTarget; the two-target
	/// LerpScale overwrites it just before it starts LerpTarget.
	/// </summary>
	private static float mDuration;
	/// <summary>
	/// viewScaleTempt and startPositionTempt hold the view saved by RecordView, which LerpBack
	/// returns to.
	/// </summary>
	private static float viewScaleTempt;

	private static Vector2 startPositionTempt;

	/// <summary>
	/// True from RecordView until LerpBack finishes; while set, ReBackView animates back instead of
	/// running its action at once.
	/// </summary>
	private static bool isHighView;

	private static bool moving;

	/// <summary>
	/// Z given to every local position this class assigns to the map.
	/// </summary>
	private float ZDistance = 35f;

	public float SHOWALPHA;

	private bool isAdd;

	public float limitScale;

	public float currentUseMinScale;
	/// <summary>
	/// Cleared while LerpTarget pans, so the two-target LerpScale does nothing until that pan ends.
	/// </summary>
	private bool canmove = true;
	/// <summary>
	/// Lower bound on the map's local x scale below which isDisPlay turns false.
	/// </summary>
	public float scaleCritical = 0.007f;
	public float lerpAlphaSpeed = 0.08f;

	/// <summary>
	/// Zoom factor, kept by UpdateScalePos within currentUseMinScale and 1.5.
	/// </summary>
	public static float scale = 1f;

	public static float basescale
	{
		get
		{
			// Interpolates by aspect ratio: ratio 9/16 gives 0.01737, 12/16 gives 0.013 and
			// 10.5/16 gives about 0.0152; Mathf.Lerp clamps t, so ratios beyond either end keep
			// the end value.
			return Mathf.Lerp(0.01737f, 0.013f, (ratio - 9f / 16f) / (3f / 16f));
		}
	}

	public bool LerpTopScale
	{
		get;
		set;
	}

	private void Awake()
	{
		this.eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		DeploymentMapDragController.Instance = this;
		this.limitImage = base.transform.GetComponent<Image>();
		DeploymentController.MoveCameraEvent += new DeploymentController.MoveCameraEventHandler(this.StartCameraFollow);
		bool flag = GameData.missionAction != null;
		if (flag)
		{
			// While a mission action exists the last saved view is restored; otherwise only the
			// mission's stored zoom is loaded.
			this.targetPosition = DeploymentMapDragController.LastPos;
			this.map.transform.localPosition = DeploymentMapDragController.LastPos * DeploymentMapDragController.basescale;
			this.map.transform.localScale = new Vector3(DeploymentMapDragController.LastScale.x, DeploymentMapDragController.LastScale.y, 1f) * DeploymentMapDragController.basescale;
		}
		else
		{
			DeploymentMapDragController.scale = GameData.currentSelectedMissionInfo.mapScale;
		}
	}

	private void Start()
	{
		// The Image stays disabled while DeploymentController.playAniming is set.
		this.limitImage.enabled = !DeploymentController.playAniming;
	}

	private void OnDestroy()
	{
		// Saved values are divided by basescale so Awake can rebuild them for the next screen; the
		// zoom is also written back to the mission info.
		DeploymentMapDragController.LastPos = this.map.transform.localPosition / DeploymentMapDragController.basescale;
		DeploymentMapDragController.LastScale = this.map.transform.localScale / DeploymentMapDragController.basescale;
		GameData.currentSelectedMissionInfo.mapScale = DeploymentMapDragController.scale;
		DeploymentMapDragController.Instance = null;
	}

	private void Update()
	{
		// Input is ignored while a UI object is selected or a GuideManagerController or
		// AVGController instance exists.
		bool flag = this.eventSystem.currentSelectedGameObject != null;
		if (!flag)
		{
			bool flag2 = GuideManagerController.Instance;
			if (!flag2)
			{
				bool flag3 = AVGController.inst;
				if (!flag3)
				{
					bool flag4 = this.isScaling;
					if (flag4)
					{
						bool flag5 = Input.touchCount == 2;
						if (flag5)
						{
							float num = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
							// num2 is the change clamping will allow, found before scale moves: at
							// scale 1.45, a finger gap that grows by 100 px gives a raw 1.55 but
							// num2 0.05, and UpdateScalePos then clamps scale back to 1.5.
							float num2 = Mathf.Clamp(DeploymentMapDragController.scale + 0.001f * (num - this.startDistance), this.mapminScale, 1.5f) - DeploymentMapDragController.scale;
							DeploymentMapDragController.scale += 0.001f * (num - this.startDistance);
							// Storing the new distance makes each frame apply only the change
							// since the last frame.
							this.startDistance = num;
							this.CalculateScrollOffset(num2);
							this.UpdateScalePos(true, false);
							this.map.transform.localPosition = new Vector3(this.targetPosition.x * DeploymentMapDragController.basescale, this.targetPosition.y * DeploymentMapDragController.basescale, this.ZDistance);
							DeploymentController.TriggerUpdateMapScalePosEvent();
						}
						else
						{
							// The pinch ends as soon as the touch count is no longer 2.
							this.isScaling = false;
						}
					}
					bool playAniming = DeploymentController.playAniming;
					if (playAniming)
					{
						// During playAniming all gesture state is reset every frame, so no drag or
						// pinch survives into the animation.
						this.isDrag = false;
						this.isScaling = false;
						this.pointerDown = false;
					}
					else
					{
						bool flag6 = Input.mouseScrollDelta.y != 0f;
						if (flag6)
						{
							this.OnScroll(Input.mouseScrollDelta);
						}
						bool flag7 = Input.GetMouseButtonDown(0) && !this.isScaling;
						if (flag7)
						{
							this.pointerDown = true;
							this.pointerDownPos = Input.mousePosition;
							this.startPointerPos = Input.mousePosition;
							this.OnPointerDown();
						}
						else
						{
							// A second finger switches to pinching and drops the pending mouse
							// drag.
							bool flag8 = Input.touchCount == 2 && !this.isScaling;
							if (flag8)
							{
								this.isScaling = true;
								this.pointerDown = false;
								this.startDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
							}
							else
							{
								bool flag9 = this.pointerDown;
								if (flag9)
								{
									bool mouseButtonUp = Input.GetMouseButtonUp(0);
									if (mouseButtonUp)
									{
										this.pointerDown = false;
										this.isDrag = false;
										this.startPointerPos = Input.mousePosition;
									}
									else
									{
										// Movement within 15 px of the press counts as a tap;
										// isDrag stays false, so OnPointerUp and team taps still
										// act on release.
										bool flag10 = Vector3.Distance(this.pointerDownPos, Input.mousePosition) > 15f;
										if (flag10)
										{
											bool flag11 = !this.isDrag;
											if (flag11)
											{
												this.OnBeginDrag();
											}
											else
											{
												this.OnDrag();
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public void RecordView()
	{
		DeploymentMapDragController.isHighView = true;
		// The view is clamped first, so the saved scale and position are already within bounds.
		this.UpdateScalePos(true, false);
		DeploymentMapDragController.viewScaleTempt = DeploymentMapDragController.scale;
		DeploymentMapDragController.startPositionTempt = this.map.transform.localPosition / DeploymentMapDragController.basescale;
	}

	public void ToHighView(Vector3 startTarget, Vector3 endTarget)
	{
		// Zooms out while centring startTarget, then pans to endTarget.
		base.StartCoroutine(this.LerpScale(startTarget, endTarget, false));
	}

	public void ToHighView(Vector3 startTarget)
	{
		// Zooms out to centre startTarget with no pan afterwards.
		base.StartCoroutine(this.LerpScale(startTarget, startTarget, true));
	}

	public void ToHighView()
	{
		NDebug.Log("当前是否限制" + this.shouldUseLimitScale, string.Empty);
		Vector3 vector = GameData.currentSelectedMissionInfo.offset;
		// Zooms out around the mission's offset.
		base.StartCoroutine(this.LerpScale(vector));
	}

	public void ReBackView(DeploymentMapDragController.BackViewAction action)
	{
		bool flag = !DeploymentMapDragController.isHighView;
		if (flag)
		{
			// Without a recorded overview the action runs at once.
			action();
		}
		else
		{
			base.StartCoroutine(this.LerpBack(action));
		}
	}

	private IEnumerator LerpBack(DeploymentMapDragController.BackViewAction action)
	{
		yield return new WaitForSeconds(0.5f);
		NDebug.Log("镜头归位", string.Empty);
		float timeCount = 0f;
		DeploymentMapDragController.mDuration = 0.8f;
		// scaleDiff is the distance back to the saved zoom: from 0.4 back to 1.0 it is -0.6, so
		// each frame raises scale by 0.75 per second and about 1.0 is reached after 0.8 s, then
		// snapped exactly.
		float scaleDiff = DeploymentMapDragController.scale - DeploymentMapDragController.viewScaleTempt;
		float speed = 1f / DeploymentMapDragController.mDuration;
		// The position tween back to the saved view runs in parallel with the scale loop below
		// over the same 0.8 s.
		this.map.transform.DOLocalMove(new Vector3(DeploymentMapDragController.startPositionTempt.x * DeploymentMapDragController.basescale, DeploymentMapDragController.startPositionTempt.y * DeploymentMapDragController.basescale, this.ZDistance), DeploymentMapDragController.mDuration, false).SetEase(Ease.InSine).SetAutoKill(true).PlayForward();
		while (timeCount <= DeploymentMapDragController.mDuration)
		{
			DeploymentMapDragController.scale -= Time.deltaTime * scaleDiff * speed;
			timeCount += Time.deltaTime;
			this.UpdateScalePos(true, true);
			DeploymentController.TriggerUpdateMapScalePosEvent();
			yield return 0;
		}
		DeploymentMapDragController.scale = DeploymentMapDragController.viewScaleTempt;
		this.UpdateScalePos(true, false);
		yield return 0;
		// targetPosition is rebuilt from where the map ended, so later drags and zooms start from
		// the restored view.
		this.targetPosition = this.map.transform.localPosition / DeploymentMapDragController.basescale;
		this.limitImage.enabled = true;
		DeploymentMapDragController.isHighView = false;
		action();
		yield break;
	}

	private IEnumerator LerpScale(Vector3 Target)
	{
		this.limitImage.enabled = !this.shouldUseLimitScale;
		float timeCount = 0f;
		DeploymentMapDragController.mDuration = 1f;
		float scaleTemp = DeploymentMapDragController.scale;
		// The first call only recomputes currentUseMinScale with background bounds; scale is set
		// to that minimum so the second call clamps the target for the zoomed-out view, then
		// restored so the loop can animate from it.
		this.UpdateScalePos(false, true);
		// The target is negated and scaled: Target (1000, -500) at a minimum of 0.4 gives (-400,
		// 200) before clamping.
		this.targetPosition = -Target;
		this.targetPosition.x = this.targetPosition.x * this.currentUseMinScale;
		this.targetPosition.y = this.targetPosition.y * this.currentUseMinScale;
		DeploymentMapDragController.scale = this.currentUseMinScale;
		this.UpdateScalePos(false, true);
		DeploymentMapDragController.scale = scaleTemp;
		float scaleDiff = DeploymentMapDragController.scale - this.currentUseMinScale;
		float speed = 1f / DeploymentMapDragController.mDuration;
		Vector3 tempos = this.map.transform.position;
		Vector3 targetpos = new Vector3(this.targetPosition.x * DeploymentMapDragController.basescale, this.targetPosition.y * DeploymentMapDragController.basescale, this.ZDistance);
		while (timeCount <= DeploymentMapDragController.mDuration)
		{
			this.map.transform.position = Vector3.Lerp(this.map.transform.position, targetpos, timeCount / DeploymentMapDragController.mDuration);
			// Scale drops linearly by scaleDiff over 1 second and is snapped to the minimum after
			// the loop.
			DeploymentMapDragController.scale -= Time.deltaTime * scaleDiff * speed;
			timeCount += Time.deltaTime;
			this.UpdateScalePos(true, true);
			yield return 0;
		}
		DeploymentMapDragController.scale = this.currentUseMinScale;
		this.UpdateScalePos(true, true);
		yield return 0;
		yield break;
	}

	private IEnumerator LerpScale(Vector3 startTarget, Vector3 endTarget, bool single = false)
	{
		if (this.canmove == true)
		{
			NDebug.Log("镜头偏移", string.Empty);
			// Shares the setup of LerpScale(Target) but moves with a 0.8 second tween and eases
			// scale with Lerp instead of a linear step.
			this.limitImage.enabled = !this.shouldUseLimitScale;
			float timeCount = 0f;
			DeploymentMapDragController.mDuration = 0.8f;
			float scaleTemp = DeploymentMapDragController.scale;
			this.UpdateScalePos(false, true);
			this.targetPosition = -startTarget;
			this.targetPosition.x = this.targetPosition.x * this.currentUseMinScale;
			this.targetPosition.y = this.targetPosition.y * this.currentUseMinScale;
			DeploymentMapDragController.scale = this.currentUseMinScale;
			this.UpdateScalePos(false, true);
			DeploymentMapDragController.scale = scaleTemp;
			float scaleDiff = DeploymentMapDragController.scale - this.currentUseMinScale;
			float speed = 1f / DeploymentMapDragController.mDuration;
			Vector3 targetpos = new Vector3(this.targetPosition.x * DeploymentMapDragController.basescale, this.targetPosition.y * DeploymentMapDragController.basescale, this.ZDistance);
			this.map.transform.DOLocalMove(targetpos, DeploymentMapDragController.mDuration, false).SetAutoKill(true).PlayForward();
			while (timeCount <= DeploymentMapDragController.mDuration)
			{
				DeploymentMapDragController.scale = Mathf.Lerp(DeploymentMapDragController.scale, this.currentUseMinScale, timeCount / DeploymentMapDragController.mDuration);
				timeCount += Time.deltaTime;
				this.UpdateScalePos(true, true);
				yield return 0;
			}
			// Position and scale are set exactly after the loop, so the pan below starts from the
			// final zoomed-out view.
			this.map.transform.localPosition = targetpos;
			DeploymentMapDragController.scale = this.currentUseMinScale;
			this.UpdateScalePos(true, true);
			yield return 0;
			bool flag = single;
			if (!flag)
			{
				// Pan time is the larger axis distance over 800, e.g. (-1600, 400) gives 2 seconds;
				// an unchanged target gives 0.
				DeploymentMapDragController.mDuration = Mathf.Max(Mathf.Abs(endTarget.y - startTarget.y), Mathf.Abs(endTarget.x - startTarget.x)) / 800f;
				NDebug.Log("mDuration:" + DeploymentMapDragController.mDuration + "秒", string.Empty);
				base.StartCoroutine(this.LerpTarget(endTarget));
			}
			yield break;
		}
		yield break;
	}

	private IEnumerator LerpTarget(Vector3 targetPos)
	{
		NDebug.Log("镜头水平偏移", string.Empty);
		this.canmove = false;
		float timeCount = 0f;
		// Same negate-and-scale as LerpScale; UpdateScalePos then clamps it, so the pan stops at
		// the map's edge.
		this.targetPosition = -targetPos;
		this.targetPosition.x = this.targetPosition.x * this.currentUseMinScale;
		this.targetPosition.y = this.targetPosition.y * this.currentUseMinScale;
		this.UpdateScalePos(true, true);
		// xDiff and yDiff are unscaled distances from the map's current position to the clamped
		// target; each frame moves by diff times deltaTime over mDuration times basescale, and
		// subtracting left and down vectors adds the positive difference.
		float xDiff = this.targetPosition.x - this.map.transform.localPosition.x / DeploymentMapDragController.basescale;
		float yDiff = this.targetPosition.y - this.map.transform.localPosition.y / DeploymentMapDragController.basescale;
		float speed = 1f / DeploymentMapDragController.mDuration;
		// With an mDuration of 0 the loop never runs and canmove is restored at once.
		while (timeCount < DeploymentMapDragController.mDuration)
		{
			this.map.transform.localPosition -= Vector3.left * xDiff * Time.deltaTime * speed * DeploymentMapDragController.basescale;
			this.map.transform.localPosition -= Vector3.down * yDiff * Time.deltaTime * speed * DeploymentMapDragController.basescale;
			timeCount += Time.deltaTime;
			this.UpdateScalePos(true, true);
			yield return null;
		}
		this.canmove = true;
		yield break;
	}

	public void OnBeginDrag()
	{
		this.isDrag = true;
		this.startPointerPos = Input.mousePosition;
	}

	public void OnDrag()
	{
		bool flag = Input.touchCount < 2;
		if (flag)
		{
			// Pointer pixels are scaled by 2048 over screen width: on a 1024 px wide screen a 10
			// px drag moves targetPosition by 20.
			this.targetPosition += new Vector2(Input.mousePosition.x - this.startPointerPos.x, Input.mousePosition.y - this.startPointerPos.y) * 2048f / (float)Screen.width;
			this.startPointerPos = Input.mousePosition;
			this.UpdateScalePos(true, false);
			this.map.transform.localPosition = new Vector3(this.targetPosition.x * DeploymentMapDragController.basescale, this.targetPosition.y * DeploymentMapDragController.basescale, this.ZDistance);
			DeploymentController.TriggerUpdateMapScalePosEvent();
		}
	}

	private void CalculateScrollOffset(float scaleGap)
	{
		// num uses the scale already changed by the caller, so the pointer term grows as the map
		// zooms in.
		float num = 2048f / DeploymentMapDragController.scale;
		bool flag = scaleGap != 0f;
		if (flag)
		{
			// The map sits at targetPosition times basescale and is still scaled by the old scale
			// times basescale, so this adds gap times target over old scale: target 100 zooming 1
			// to 1.1 gains 10, giving 110; the second term shifts by the pointer's offset from
			// screen centre.
			this.targetPosition += new Vector2(scaleGap * (this.map.gameObject.transform.localPosition.x / this.map.gameObject.transform.localScale.x), scaleGap * (this.map.gameObject.transform.localPosition.y / this.map.gameObject.transform.localScale.y));
			this.targetPosition += new Vector2(scaleGap * num * (0.5f * (float)Screen.width - Input.mousePosition.x) / (float)Screen.width, scaleGap * num * (0.5f * (float)Screen.height - Input.mousePosition.y) * DeploymentMapDragController.ratio / (float)Screen.height);
		}
	}

	public void OnScroll(Vector2 eventData)
	{
		// Each wheel step changes scale by 0.1; num is the clamped change, computed before scale
		// moves, as in the pinch branch.
		float num = Mathf.Clamp(DeploymentMapDragController.scale + 0.1f * eventData.y, this.mapminScale, 1.5f) - DeploymentMapDragController.scale;
		DeploymentMapDragController.scale += 0.1f * eventData.y;
		this.CalculateScrollOffset(num);
		this.UpdateScalePos(true, false);
		this.map.transform.localPosition = new Vector3(this.targetPosition.x * DeploymentMapDragController.basescale, this.targetPosition.y * DeploymentMapDragController.basescale, this.ZDistance);
		DeploymentController.TriggerUpdateMapScalePosEvent();
	}

	public void OnPointerDown()
	{
		this.isDrag = false;
	}

	public static float ratio
	{
		get
		{
			return (float)Screen.height / (float)Screen.width;
		}
	}

	public bool isDisPlay
	{
		get
		{
			return this.showAlpha >= this.scaleCritical;
		}
	}

	public float showAlpha
	{
		get
		{
			return this.map.transform.localScale.x;
		}
	}

	public float mapminScale
	{
		get
		{
			// The smaller scale at which the map still covers the screen on both axes: mapSize
			// (4096, 3000) at ratio 9/16 gives max(0.5, 0.384) = 0.5.
			return Mathf.Max(2048f / GameData.currentSelectedMissionInfo.mapSize.x, 2048f * DeploymentMapDragController.ratio / GameData.currentSelectedMissionInfo.mapSize.y);
		}
	}

	public bool shouldUseLimitScale
	{
		get
		{
			// Background bounds are used only when the map is at least 4800 on both axes.
			return GameData.currentSelectedMissionInfo.mapSize.x >= 4800f && GameData.currentSelectedMissionInfo.mapSize.y >= 4800f;
		}
	}

	private void UpdateScalePos(bool vary = true, bool limit = false)
	{
		float num = this.targetPosition.x;
		float num2 = this.targetPosition.y;
		// Background bounds come from the four edge spots, with 1000 added to each axis and 500
		// more above the top spot; vector2 is their centre.
		float num3 = DeploymentBackgroundController.instance.rightSpot.transform.localPosition.x - DeploymentBackgroundController.instance.leftSpot.transform.localPosition.x + 1000f;
		float num4 = DeploymentBackgroundController.instance.upSpot.transform.localPosition.y + 500f - DeploymentBackgroundController.instance.downSpot.transform.localPosition.y + 1000f;
		Vector2 vector = new Vector2(num3, num4);
		Vector2 vector2 = new Vector2((DeploymentBackgroundController.instance.leftSpot.transform.localPosition.x + DeploymentBackgroundController.instance.rightSpot.transform.localPosition.x) / 2f, (DeploymentBackgroundController.instance.downSpot.transform.localPosition.y + DeploymentBackgroundController.instance.upSpot.transform.localPosition.y + 500f) / 2f);
		Vector2 mapSize = GameData.currentSelectedMissionInfo.mapSize;
		Vector2 vector3 = GameData.currentSelectedMissionInfo.offset;
		// limitScale is the scale at which the whole background box fits on screen, the smaller of
		// the two axis ratios.
		this.limitScale = Mathf.Min(2048f / num3, 2048f * DeploymentMapDragController.ratio / num4);
		this.currentUseMinScale = ((limit && this.shouldUseLimitScale) ? this.limitScale : this.mapminScale);
		// Every caller goes through this clamp, so scale never leaves currentUseMinScale..1.5
		// after an update.
		DeploymentMapDragController.scale = Mathf.Clamp(DeploymentMapDragController.scale, this.currentUseMinScale, 1.5f);
		if (vary)
		{
			this.map.transform.localScale = new Vector3(DeploymentMapDragController.scale, DeploymentMapDragController.scale, 1f) * DeploymentMapDragController.basescale;
		}
		if (limit && this.shouldUseLimitScale)
		{
			// The looser axis is widened to the screen's aspect: w 3000 and h 2000 at ratio 9/16
			// give 0.683 against 0.576, so x becomes 2000 / 0.5625 ≈ 3556, which fills 2048
			// exactly at limitScale.
			bool flag = 2048f / num3 > 2048f * DeploymentMapDragController.ratio / num4;
			if (flag)
			{
				vector.x = num4 / DeploymentMapDragController.ratio;
			}
			else
			{
				vector.y = num3 * DeploymentMapDragController.ratio;
			}
			bool flag2 = DeploymentBackgroundController.instance.snowSystem != null;
			if (flag2)
			{
				DeploymentBackgroundController.instance.snowSystem.transform.localPosition = vector2;
				DeploymentBackgroundController.instance.snowSystem.transform.localScale = new Vector3(vector.x / 10f, 1f, vector.y / 10f);
				// Emission grows with zoom from 1× at scale 0 to 3× at 1.5, e.g. 2× at 0.75.
				DeploymentBackgroundController.instance.snowSystem.emissionRate = DeploymentBackgroundController.instance.snowRate * Mathf.Lerp(1f, 3f, DeploymentMapDragController.scale / 1.5f);
			}
			// Each axis may pan by half of the scaled size beyond 2048, about the scaled centre.
			num = Mathf.Min(num, (vector.x * DeploymentMapDragController.scale - 2048f) / 2f - vector2.x * DeploymentMapDragController.scale);
			num = Mathf.Max(num, -(vector.x * DeploymentMapDragController.scale - 2048f) / 2f - vector2.x * DeploymentMapDragController.scale);
			num2 = Mathf.Min(num2, (vector.y * DeploymentMapDragController.scale - 2048f * DeploymentMapDragController.ratio) / 2f - vector2.y * DeploymentMapDragController.scale);
			num2 = Mathf.Max(num2, -(vector.y * DeploymentMapDragController.scale - 2048f * DeploymentMapDragController.ratio) / 2f - vector2.y * DeploymentMapDragController.scale);
		}
		else
		{
			bool flag3 = DeploymentBackgroundController.instance.snowSystem != null;
			if (flag3)
			{
				DeploymentBackgroundController.instance.snowSystem.transform.localPosition = Vector3.zero;
				DeploymentBackgroundController.instance.snowSystem.transform.localScale = new Vector3(mapSize.x / 10f, 1f, mapSize.y / 10f);
				DeploymentBackgroundController.instance.snowSystem.emissionRate = DeploymentBackgroundController.instance.snowRate * Mathf.Lerp(1f, 3f, DeploymentMapDragController.scale / 1.5f);
			}
			// With mapSize.x 4096, scale 1 and a zero offset, x stays within ±1024; at scale 0.5
			// the range collapses to 0 and that axis cannot pan.
			num = Mathf.Min(num, (mapSize.x * DeploymentMapDragController.scale - 2048f) / 2f - vector3.x * DeploymentMapDragController.scale);
			num = Mathf.Max(num, -(mapSize.x * DeploymentMapDragController.scale - 2048f) / 2f - vector3.x * DeploymentMapDragController.scale);
			num2 = Mathf.Min(num2, (mapSize.y * DeploymentMapDragController.scale - 2048f * DeploymentMapDragController.ratio) / 2f - vector3.y * DeploymentMapDragController.scale);
			num2 = Mathf.Max(num2, -(mapSize.y * DeploymentMapDragController.scale - 2048f * DeploymentMapDragController.ratio) / 2f - vector3.y * DeploymentMapDragController.scale);
		}
		this.targetPosition = new Vector2(num, num2);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// A release that was not a drag counts as a tap on empty map: it closes the move options
		// and clears team selection.
		bool flag = !this.isDrag;
		if (flag)
		{
			DeploymentMovingOptionController.Instance.Close();
			DeploymentController.TriggerSelectTeam(null);
		}
	}

	private void StartCameraFollow(Vector2 target)
	{
		// Following is skipped only in overview with aerialViewSpot on during the friendly turn.
		bool flag = DeploymentMapDragController.isHighView && ConfigData.aerialViewSpot && DeploymentController.currentTurnBelong == Belong.friendly;
		if (!flag)
		{
			this.targetPosition = -target;
			// The target is negated and multiplied by the current zoom, then clamped before the
			// 0.5 second move.
			this.targetPosition *= DeploymentMapDragController.scale;
			this.UpdateScalePos(true, false);
			this.map.transform.DOMove(new Vector3(this.targetPosition.x * DeploymentMapDragController.basescale, this.targetPosition.y * DeploymentMapDragController.basescale, this.ZDistance), 0.5f, false);
		}
	}

	public void UpdateFloatingSpotInfo(CanvasGroup canvasGroup, bool isPlaying)
	{
		// Alpha moves by lerpAlphaSpeed per call toward 1 when shown and 0 when hidden, so 0.08
		// takes 13 calls to reach 1; isPlaying forces it fully visible.
		bool flag = this.isDisPlay && canvasGroup.alpha < 1f;
		if (flag)
		{
			canvasGroup.alpha += this.lerpAlphaSpeed;
		}
		bool flag2 = !this.isDisPlay && canvasGroup.alpha > 0f;
		if (flag2)
		{
			canvasGroup.alpha -= this.lerpAlphaSpeed;
		}
		bool flag3 = isPlaying;
		if (flag3)
		{
			canvasGroup.alpha = 1f;
		}
	}

	public delegate void BackViewAction();
}

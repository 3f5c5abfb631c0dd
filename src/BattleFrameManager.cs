/*
 * Runs battle logic in fixed ticks of 1/30 s, measured against Time.time. Each tick either raises
 * StopTimeLoopEvent during a time stop, or runs the frame timers and then MainLoopEvent.
 * frameCount advances only on normal ticks, and the timers count in those frames. The static
 * helpers go through Instance, so Awake must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleFrameManager : MonoBehaviour
{

	#region
	private struct FixedTimer
	{
		public int startFrame;
		public int loopFrame;
		public object invoker;
		public Action action;
		public ActionArgs actionArgs;
		public object[] args;

		public FixedTimerType fixedTimerType;

		/// <summary>
		/// Uses action when it is set, otherwise actionArgs with args. An exception is logged by
		/// message so that one bad timer does not stop the tick.
		/// </summary>
		public void Invoke()
		{
			try
			{
				if(action != null)
				{
					action.Invoke();
				}
				else
				{
					actionArgs.Invoke(args);
				}
			}
			catch (Exception e)
			{
				NDebug.LogError(e.Message, "");
			}
		}
	}
	#endregion

	#region
	public static BattleFrameManager Instance;

	private static int mStopFrame = 0;
	private static bool mStopTime = false;

	int frameCount = 0;
	float lastUpdateTime;

	public List<GF.Battle.Gun> cacheEnemyGunList;

	//怪都下载完了
	public bool bAllEnemyLoaded = false;

	List<FixedTimer> listFixedTimer = new List<FixedTimer>();

	void Awake()
	{
		Instance = this;
		lastUpdateTime = Time.time;
	}

	private void OnDestroy()
	{
		// MainLoopEvent is static, so it is cleared here so that its subscribers are not raised by
		// a later manager.
		MainLoopEvent = null;
	}

	public static void Register(BattleAction action)
	{
		MainLoopEvent += action;
	}

	public static void DeRegister(BattleAction action)
	{
		MainLoopEvent -= action;
	}

	public static void StopTime(bool stop,int frame)
	{
		// A stop of zero frames is ignored. Repeating the current state changes nothing, so a
		// running stop keeps its remaining frame count.
		if (stop && frame == 0)
			return;

		if (mStopTime == stop)
		{
			return;
		}
		mStopTime = stop;
		mStopFrame = frame;
	}

	public static bool IsStopTime()
	{
		return mStopTime;
	}

	public static void ScaleTime(float scaleTime)
	{
		Time.timeScale = scaleTime;
	}

	public static void GamePause(bool stop)
	{
		if (stop)
		{
			ScaleTime(0);
		}
		else
		{
			if (IsGamePause())
			{
				// Moves lastUpdateTime to the resume point so Update does not run catch-up ticks
				// for the time that passed before.
				Instance.lastUpdateTime = Time.time;
			}
			ScaleTime(1);
		}
	}

	public static bool IsGamePause()
	{
		return Time.timeScale < float.Epsilon;
	}

	private static event BattleAction MainLoopEvent;

	public delegate void BattleAction();
	private static event BattleAction StopTimeLoopEvent;

	public static void StopTimeRegister(BattleAction action)
	{
		StopTimeLoopEvent += action;
	}

	public static void StopTimeDeRegister(BattleAction action)
	{
		StopTimeLoopEvent -= action;
	}
	#endregion

	public int GetCurFrame()
	{
		return frameCount;
	}

	private void Update()
	{
		if (IsGamePause())
		{
			return;
		}

		// Each pass moves lastUpdateTime forward by 1/30 s, so a lag of several ticks is worked
		// off within one Update call.
		float deltaTime = 1f / 30 * Time.timeScale;
		while (Time.time - lastUpdateTime > deltaTime)
		{
			lastUpdateTime += 1f / 30;

			if (mStopTime)
			{
				if (StopTimeLoopEvent != null)
				{
					StopTimeLoopEvent();
				}
				// When the countdown reaches zero the stop ends and its subscribers are dropped.
				// The next tick runs timers and MainLoopEvent again.
				if ((--mStopFrame) == 0)
				{
					StopTime(false, 0);
					StopTimeLoopEvent = null;
				}
			}
			else
			{
				Timer();
				if (MainLoopEvent != null)
				{
					MainLoopEvent();
				}
			}
		

			if (IsGamePause())
			{
				return;
			}
		}
	}

	public bool CheckEnemySpineLoaded()
	{
		if (null == cacheEnemyGunList)
		{
			cacheEnemyGunList = new List<GF.Battle.Gun>();

			int tmpId = GameData.engagedSpot.enemyTeamId;
			List<EnemyInTeamInfo> tmpEnemyTeamInfo = GameData.dictTeamIdEnemyTeamInfo[tmpId];
			foreach (EnemyInTeamInfo item in tmpEnemyTeamInfo)
			{
				cacheEnemyGunList.Add(new EnemyGun(item).Init(Belong.neutral, 0));
			}
		}

		foreach (var gun in cacheEnemyGunList)
		{
			GameObject g = CommonController.GetSpinePrefab(gun.info.code,gun.currentSkinId);
			if (g == null)
				return false;
		}

		bAllEnemyLoaded = true;
		return true;
	}

	#region
	//参数。invoker，调用者，作为标记，可按调用者停止定时器
	//action，委托，调用的方法。
	//startFrame，首次调用的帧，这个调用是在帧计数后
	//loopFrame=0，每隔多少帧调用
	//args,传入方法的参数
	//fixedTimerType=FixedTimerType.Normal 定时器种类
	public static void AddFixedTimer(object invoker,ActionArgs action,int startFrame,object[] args,int loopFrame = 0, FixedTimerType fixedTimerType = FixedTimerType.Normal)
	{
		FixedTimer t = new FixedTimer();
		t.invoker = invoker;
		t.actionArgs = action;
		// startFrame is relative to now. At frameCount 100, startFrame 5 with loopFrame 10 fires
		// at frames 105, 115, 125 and so on, and loopFrame 0 fires once at 105.
		t.startFrame = startFrame + Instance.frameCount;
		t.loopFrame = loopFrame;
		t.args = args;
		t.fixedTimerType = fixedTimerType;
		Instance.listFixedTimer.Add(t);
	}

	public static void AddFixedTimer(object invoker, Action action, int startFrame, int loopFrame = 0, FixedTimerType fixedTimerType = FixedTimerType.Normal)
	{
		FixedTimer t = new FixedTimer();
		t.invoker = invoker;
		t.action = action;
		t.startFrame = startFrame + Instance.frameCount;
		t.loopFrame = loopFrame;
		t.fixedTimerType = fixedTimerType;
		Instance.listFixedTimer.Add(t);
	}

	public static void StopFixedTimer(object invoker)
	{
		Instance.listFixedTimer.RemoveAll(ft => ft.invoker == invoker);
	}

	public static void StopFixedTimer(Action action)
	{
		if(action != null)
			Instance.listFixedTimer.RemoveAll(ft => ft.action == action);
		else
			Instance.listFixedTimer.Clear();
	}

	public static void StopFixedTimer(ActionArgs action)
	{
		if (action != null)
			Instance.listFixedTimer.RemoveAll(ft => ft.actionArgs == action);
		else
			Instance.listFixedTimer.Clear();
	}

    public static void StopFixedTimer(FixedTimerType fixedTimerType, bool other = false)
    {
        switch (fixedTimerType)
        {
            case FixedTimerType.All:
                Instance.listFixedTimer.Clear();
                break;
            default:
                if (other)
                {
                    Instance.listFixedTimer.RemoveAll(ft => ft.fixedTimerType == fixedTimerType);
                }
                else
                {
                    // With other false, every timer whose type differs is removed and only this
                    // type is kept.
                    Instance.listFixedTimer.RemoveAll(ft => !ft.fixedTimerType.Equals(fixedTimerType));
                }
                break;
        }
    }

    private void Timer()
	{
		int count = listFixedTimer.Count;
		for (int i = count - 1; i >= 0; i--)
		{
			// A callback can remove timers, so indices past the shrunken list are skipped.
			if (i >= listFixedTimer.Count)
				continue;
			FixedTimer t = listFixedTimer[i];
			if (t.loopFrame == 0)
			{
				if (frameCount == t.startFrame)
				{
					t.Invoke();
					// Remove compares struct fields, so it drops the first entry equal to t.
					listFixedTimer.Remove(t);
				}
			}
			else
			{
				if (frameCount == t.startFrame)
				{
					t.Invoke();
				}
				else if (frameCount > t.startFrame && (frameCount - t.startFrame) % t.loopFrame == 0)
				{
					t.Invoke();
				}
			}
			// Stops calling timers once the battle ends, though frameCount still advances.
			if (GF.Battle.BattleController.Instance.isBattleFinished)
			{
				break;
			}
		}
		frameCount++;
	}
	#endregion
}

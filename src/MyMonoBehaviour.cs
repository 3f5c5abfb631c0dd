/*
 * Base behaviour with two timing systems: frame-based fixed timers handed to BattleFrameManager,
 * and delayed or repeating calls in seconds run as coroutines on this object. Each coroutine is
 * recorded with its delegate in ListCoroutine so CancelInvoke can stop all of them or those for
 * one delegate. Two static helpers map the screen to a space 2048 units wide.
 */
using GF.Battle;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyMonoBehaviour : MonoBehaviour
{
	//定时调用---------------------

    private List<MyMonoBehaviour.InvokeListItem> ListCoroutine = new List<MyMonoBehaviour.InvokeListItem>();

    /// <summary>
    /// Keeps the aspect ratio at that width: a 1024 by 768 screen gives 2048 × 768 / 1024 = 1536.
    /// </summary>
    public static float ScreenHeight
    {
        get
        {
            return 2048f * (float)Screen.height / (float)Screen.width;
        }
    }

    public static Vector2 pointerScreenPosition
    {
        get
        {
            // Same scale, with the origin moved to the screen centre: on a 1024 by 768 screen a
            // pointer at (512, 384) becomes (1024, 768) minus (1024, 768), which is (0, 0).
            return (Vector2)Input.mousePosition * 2048f / (float)Screen.width - new Vector2(1024f, MyMonoBehaviour.ScreenHeight / 2f);
        }
    }

    public void AddFixedTimer(ActionArgs action, int startFrame, object[] args, int loopFrame = 0, FixedTimerType fixedTimerType = FixedTimerType.Battle)
    {
        BattleFrameManager.AddFixedTimer(this, action, startFrame, args, loopFrame, fixedTimerType);
    }

    public void AddFixedTimer(Action action, int startFrame, int loopFrame = 0, FixedTimerType fixedTimerType = FixedTimerType.Battle)
    {
        BattleFrameManager.AddFixedTimer(this, action, startFrame, loopFrame, fixedTimerType);
    }

    public void StopFixedTimer()
    {
        BattleFrameManager.StopFixedTimer(this);
    }

    /// <summary>
    /// Unlike StopFixedTimer(), this and the next two overloads do not pass this object.
    /// </summary>
    public void StopFixedTimer(Action action)
    {
        BattleFrameManager.StopFixedTimer(action);
    }

    public void StopFixedTimer(ActionArgs action)
    {
        BattleFrameManager.StopFixedTimer(action);
    }

    public void StopFixedTimer(FixedTimerType fixedTimerType, bool other = false)
    {
        BattleFrameManager.StopFixedTimer(fixedTimerType, other);
    }

    /// <summary>
    /// 调用一个函数，可延迟调用
    /// </summary>
    /// <param name="function">函数体</param>
    /// <param name="startTime">延迟时间，以秒为单位</param>
    /// <param name="ignoreTimeScale">是否忽略timeScale计时</param>
    public void Invoke(InvokeAction function, float startTime, bool ignoreTimeScale = false, params object[] args)
    {
        Coroutine coroutine = StartCoroutine(DelayCoroutine(function, startTime, ignoreTimeScale, args));
        MyMonoBehaviour.InvokeListItem item = new MyMonoBehaviour.InvokeListItem();
        item.invokeAction = function;
        item.coroutine = coroutine;
        // Entries stay after the call has fired; only CancelInvoke removes them.
        ListCoroutine.Add(item);
    }

    private IEnumerator DelayCoroutine(InvokeAction function, float startTime, bool ignoreTimeScale = false, object[] args = null)
    {
        if (ignoreTimeScale)
        {
            float beginTime = Time.realtimeSinceStartup;
            // The <= test yields at least one frame even for a delay of 0, so the call never runs
            // inside Invoke, and real time keeps counting while timeScale is 0.
            while (Time.realtimeSinceStartup - beginTime <= startTime)
            {
                yield return null;
            }
        }
        else
        {
            yield return new WaitForSeconds(startTime);
        }

        function(args);
    }

    public void InvokeRepeating(InvokeAction function, float startTime, float loopTime, params object[] args)
    {
        Coroutine coroutine = StartCoroutine(RepeatingCoroutine(function, startTime, loopTime, args));
        MyMonoBehaviour.InvokeListItem item = new MyMonoBehaviour.InvokeListItem();
        item.invokeAction = function;
        item.coroutine = coroutine;
        ListCoroutine.Add(item);
    }

    private IEnumerator RepeatingCoroutine(InvokeAction function, float startTime, float repeatRate, object[] args = null)
    {
        // The first call comes after startTime, then one every repeatRate scaled seconds until the
        // coroutine is stopped.
        yield return new WaitForSeconds(startTime);
        while (true)
        {
            function(args);
            yield return new WaitForSeconds(repeatRate);
        }
    }

    public void CancelInvoke(InvokeAction function = null)
    {
        if (function == null){
            // StopAllCoroutines also stops coroutines on this object that were not started through
            // these methods.
            StopAllCoroutines();
            ListCoroutine.Clear();
        }
        else {
            // Every entry matching the delegate is stopped and removed; none matching does nothing.
            foreach (MyMonoBehaviour.InvokeListItem item in ListCoroutine.FindAll(delegate (MyMonoBehaviour.InvokeListItem iLI){
                return iLI.invokeAction == function;
            })) {
                StopCoroutine(item.coroutine);
            }
            ListCoroutine.RemoveAll(delegate (MyMonoBehaviour.InvokeListItem iLI){
                return iLI.invokeAction == function;
            });
        }
    }

    public delegate void InvokeAction(object[] args);

    private class InvokeListItem
	{
		public InvokeAction invokeAction;

		public Coroutine coroutine;
	}
}

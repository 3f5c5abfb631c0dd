// Stand-in for SkeletonAnimation (spine-unity, global namespace as the game's files use it): a skeleton whose AnimationState runs on the frame loop, or on the battle's steps in battle mode.
using Spine;
using Spine.Unity;
using UnityEngine;

public class SkeletonAnimation : SkeletonRenderer
{
    public float timeScale = 1f;
    // In battle mode: true advances on FixedUpdate, false on every frame in unscaled time (goes on while time is stopped).
    public bool UseFixedUpdate = true;

    bool battleMode;

    public Spine.AnimationState state
    {
        get
        {
            if (built.state == null) built.state = new Spine.AnimationState(new AnimationStateData(skeleton.Data));
            return built.state;
        }
    }

    // Name of the animation playing on track 0, or null.
    public string AnimationName
    {
        get
        {
            TrackEntry current = state.GetCurrent(0);
            return current == null ? null : current.Animation.Name;
        }
    }

    public void BattleModeInit()
    {
        battleMode = true;
        UseFixedUpdate = true;
    }

    // One battle step, driven by the battle's own loop.
    public void MainLoop()
    {
        state.Update(Time.fixedDeltaTime * timeScale);
    }

    void Update()
    {
        if (!battleMode) state.Update(Time.deltaTime * timeScale);
        else if (!UseFixedUpdate) state.Update(Time.unscaledDeltaTime * timeScale);
    }

    void FixedUpdate()
    {
        if (battleMode && UseFixedUpdate) state.Update(Time.fixedDeltaTime * timeScale);
    }
}

/*
 * Base for an activity chained as StartAction, Move, OnMoveEnd, EnterMainAction,
 * OnEnterMainActionEnd, MainAction, OnExit, then DormAI's exit callback. Subclasses override
 * steps. Each step checks isRunning, so callbacks arriving after Pause or Suspend do nothing.
 */
using UnityEngine;

public class DormAIState {
    /// <summary>
    /// (-1,-1) marks a target not chosen yet.
    /// </summary>
    public BoardVector targetPos = new BoardVector(-1, -1);
    public int weight;
    public DormAIActionInfo actionInfo;
    /// <summary>
    /// Set by DormAI.SetCurrentState before the state starts.
    /// </summary>
    public int time;
    protected UnityEngine.Events.UnityAction callbackOnExit;
    public DormAIController aiController;
    public long targetId;
    public bool isRunning;

    public DormAIState(DormAIActionInfo actionInfo, int weight) {
        this.actionInfo = actionInfo;
        this.weight = weight;
    }

    public virtual void StartAction(DormAIController aiController, UnityEngine.Events.UnityAction callbackOnExit, bool isOnStart) {
        this.callbackOnExit = callbackOnExit;
        isRunning = true;
        this.aiController = aiController;
        // isOnStart teleports to the target, skipping the walk.
        if(isOnStart) {
            aiController.SetPosition(targetPos);
            MainAction();
        }
        else {
            Move();
        }
    }

    /// <summary>
    /// Unlike Pause, also ends the emoji; DormAI drops a suspended state but keeps a paused one.
    /// </summary>
    public virtual void Suspend() {
        isRunning = false;
        aiController.EndEmoji();
        aiController.StopTweenAndInvoke();
    }

    public virtual void Pause() {
        isRunning = false;
        aiController.StopTweenAndInvoke();
    }

    public virtual void Move() {
        if(isRunning) {
            aiController.DoMove(targetPos, OnMoveEnd);
        }
    }

    public virtual void OnMoveEnd() {
        if(isRunning) {
            aiController.SetPosition(targetPos);//to prevent cross-grid
            EnterMainAction();
        }
    }

    protected virtual void EnterMainAction() {
        if(isRunning) {
            OnEnterMainActionEnd();
        }
    }

    protected virtual void OnEnterMainActionEnd() {
        if(isRunning) {
            MainAction();
        }
    }

    protected virtual void MainAction() {
        if(isRunning) {
            OnExit();
        }
    }

    protected virtual void OnExit() {
        if(isRunning) {
            aiController.EndEmoji();
            callbackOnExit();
        }
    }
}

/*
 * Shows a dorm character and carries out the low-level actions its DormAI states request: Spine
 * loading and mirroring, walking a board route one cell tween at a time, idling, jumping, talking
 * and furniture use. Each action ends in a callback, from a DOTween completion or
 * CommonController.Invoke, which is how a state chains to its next step. status tells states and
 * other characters what this one is doing. posCurrent is the last grid cell fully reached.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
using UnityEngine.Events;
using System.Collections.Generic;

public class DormAIController : MonoBehaviour {
    private const float SORTING_REFRESH_TIME = 0.5f;
    /// <summary>
    /// A negative x scale mirrors the skeleton to face left.
    /// </summary>
    protected static readonly Vector3 SPINE_SCALE_RIGHT = new Vector3(0.9f, 0.9f, 0.9f);
    protected static readonly Vector3 SPINE_SCALE_LEFT = new Vector3(-0.9f, 0.9f, 0.9f);
    protected static readonly Vector3 SPINE_ROTATION = new Vector3(13, 0, 0);

    public DormAI aiSelf;
    public SkeletonAnimation spine;

    public DormAIStatusType status;
    public BoardVector posCurrent;
    private UnityEngine.Events.UnityAction callbackBehaviouEnd;
    public DormSortingController sortingController;

    private string m_spineName;
    private int m_skinId;
    private bool m_isRight;

    /// <summary>
    /// With no prefab for a non-zero skin, retries with skin 0, which also resets the stored skin
    /// and facing to defaults.
    /// </summary>
    public void LoadSpine(string spineName, int skinId = 0, bool isRight = true) {
        m_spineName = spineName;
        m_skinId = skinId;
        m_isRight = isRight;
        GameObject prefab = CommonController.GetSpinePrefab(spineName, skinId, UpdateSpine);
        if(prefab == null && skinId != 0) {
            LoadSpine(spineName);
            return;
        }
        InstantiatePrefab(prefab, isRight);
    }

    /// <summary>
    /// Rebuilds from the stored name, skin and facing; LoadSpine hands this method to
    /// GetSpinePrefab.
    /// </summary>
    public void UpdateSpine() {
        string spineName = m_spineName;
        int skinId = m_skinId;
        bool isRight = m_isRight;
        GameObject prefab = CommonController.GetSpinePrefab(spineName, skinId, null);
        if(prefab == null && skinId != 0) {
            LoadSpine(spineName);
            return;
        }
        InstantiatePrefab(prefab, isRight);
    }

    /// <summary>
    /// Parents the skeleton here, applies facing and a 13 degree tilt about x, and gives its
    /// renderer to the sorting controller, which is added once and reused.
    /// </summary>
    private void InstantiatePrefab(GameObject prefab, bool isRight = true) {
        var spinePrefab = Instantiate(prefab);
        spinePrefab.transform.SetParent(transform);
        spinePrefab.transform.localPosition = Vector3.zero;
        spine = spinePrefab.GetComponent<SkeletonAnimation>();
        spine.transform.localScale = isRight ? SPINE_SCALE_RIGHT : SPINE_SCALE_LEFT;
        spine.transform.localEulerAngles = SPINE_ROTATION;

        if(sortingController == null) {
            sortingController = gameObject.AddComponent<DormSortingController>();            
        }
        sortingController.SetDynamicOrder(spine.GetComponent<Renderer>());
    }

    /// <summary>
    /// The AI is linked before pausing so any kept state gets this controller; the start cell is
    /// GetNearestPos of a random cell with x from 0 to gridWidth-1.
    /// </summary>
    public void LoadAI(DormAI ai, string spineName, int skinId = 0) {
        LoadSpine(spineName, skinId);
        aiSelf = ai;
        aiSelf.SetController(this);
        PauseAI();
        var boardFurniture = DormController.instance.boardMain;
        SetPosition(boardFurniture.GetNearestPos(new BoardVector(Random.Range(0, boardFurniture.gridWidth), Random.Range(0, boardFurniture.gridHeight))));
    }

    public void StartAI() {
        aiSelf.StartAI();
    }

    public void SetPosition(BoardVector pos) {
        transform.position = DormController.instance.boardMain.GetWorldPositionGridCenter(pos);
        posCurrent = pos;
    }

    /// <summary>
    /// Unknown animation names are ignored, leaving track 0 unchanged.
    /// </summary>
    public void SetAnimation(string anim, bool isLoop = true) {
        if(spine.skeleton.Data.Animations.Exists(a => a.Name == anim)) {
            spine.state.SetAnimation(0, anim, isLoop);
        }        
    }

    public void SetDirection(bool isRight) {
        spine.transform.localScale = isRight ? SPINE_SCALE_RIGHT : SPINE_SCALE_LEFT;
    }

    //行動
    protected void MoveToPosition(BoardVector pos, UnityAction completeCallback = null) {
        Vector3 worldPos = DormController.instance.boardMain.GetWorldPositionGridCenter(pos);
        // Steps with grid distance under 2 take 0.5 s, others 0.7 s.
        float duration = posCurrent.GridDistance(pos) < 2 ? 0.5f : 0.7f;

        // Facing changes only on horizontal movement; a vertical step keeps the old facing.
        if(pos.x - posCurrent.x > 0) {
            spine.transform.localScale = SPINE_SCALE_RIGHT;
        }
        else if(pos.x - posCurrent.x < 0) {
            spine.transform.localScale = SPINE_SCALE_LEFT;
        }
        transform.DOMove(worldPos, duration).SetEase(Ease.Linear).OnComplete(() => {
            // If status changed during the tween, posCurrent stays put and the route stops here.
            if(status == DormAIStatusType.Moving) {
                posCurrent = pos;
                if(completeCallback != null) {
                    completeCallback();
                }
            }
        });
    }

    public void StopMove() {
        transform.DOKill();
    }

    /// <summary>
    /// Kills tweens, calls CommonController.CancelInvoke for this controller and snaps to the
    /// centre of posCurrent, so an interrupted step or jump ends on the grid.
    /// </summary>
    public void StopTweenAndInvoke() {
        transform.DOKill();
        CommonController.CancelInvoke(this, null);
        SetPosition(posCurrent);
        sortingController.ResetOffset();
    }

    public void Init() {

    }

    public void DoIdle(string anim, float duration, UnityEngine.Events.UnityAction callback) {
        status = DormAIStatusType.Idle;
        SetAnimation(anim, true);
        CommonController.Invoke(callback, duration, this);
    }

    private List<BoardVector> listRoute;
    private int currentRouteIndex;
    /// <summary>
    /// The same cell calls back at once without changing status. With no route the AI state is
    /// suspended and the callback never runs.
    /// </summary>
    public void DoMove(BoardVector posTarget, UnityEngine.Events.UnityAction callback) {
        if(posTarget == posCurrent) {
            callback();
            return;
        }
        status = DormAIStatusType.Moving;
        SetAnimation("move", true);
        this.callbackBehaviouEnd = callback;
        var boardFurniture = DormController.instance.boardMain;
        posTarget = boardFurniture.GetNearestPos(posTarget);
        listRoute = boardFurniture.CalculateRoute(posCurrent, posTarget);
        if(listRoute == null || listRoute.Count == 0) {
            aiSelf.SuspendCurrentState();
            return;
        }
        currentRouteIndex = 0;

        MoveLoop();
    }

    private void MoveLoop() {
        if(currentRouteIndex >= listRoute.Count) {
            OnMoveEnd();
            return;
        }
        MoveToPosition(listRoute[currentRouteIndex], () => {
            currentRouteIndex++;
            MoveLoop();
        });
    }

    /// <summary>
    /// The callback runs once, then is cleared.
    /// </summary>
    private void OnMoveEnd() {
        listRoute = null;
        if(callbackBehaviouEnd != null) {
            callbackBehaviouEnd();
            callbackBehaviouEnd = null;
        }
    }

    protected float remainTalkTime;
    protected UnityEngine.Events.UnityAction talkCallback;
    public virtual void DoTalk(float duration, UnityEngine.Events.UnityAction callback) {
        remainTalkTime = duration;
        talkCallback = callback;
        DoTalkLoop();
    }
    /// <summary>
    /// Splits the talk into 1 to 3 s jumps until the next would overrun: for 5 s, delays 2 and 2.5
    /// leave 0.5; a 1.2 draw exceeds it, so the callback fires 0.5 s later.
    /// </summary>
    protected virtual void DoTalkLoop() {
        float delay = Random.Range(1f, 3f);
        if(delay > remainTalkTime) {
            CommonController.Invoke(talkCallback, remainTalkTime, this);
        }
        else {
            remainTalkTime -= delay;
            DoJumpOnce(delay, DoTalkLoop);
        }
    }

    /// <summary>
    /// Waits delay minus 0.5 s, then shows an emoji and jumps for 0.5 s, so the callback lands at
    /// delay.
    /// </summary>
    protected virtual void DoJumpOnce(float delay, UnityAction callback) {
        CommonController.Invoke(() => {
            DoEmoji(aiSelf.currentState.actionInfo.GetRandomEmoji());
            transform.DOJump(transform.position, 0.5f, 1, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
                callback();
            });
        }, delay - 0.5f, this);
    }

    public void DoJumpTo(Vector3 worldPosition, UnityAction callback) {
        transform.DOJump(worldPosition, 0.5f, 1, 0.5f).OnComplete(() => {
            callback();
        });
    }

    public void DoJumpReturn(UnityAction callback) {
        Vector3 pos = DormController.instance.boardMain.GetWorldPositionGridCenter(posCurrent);
        transform.DOJump(pos, 0.5f, 1, 0.5f).OnComplete(() => {
            callback();
        });
    }

    public void DoJumpInPlace(float duration, UnityAction callback) {
        // The cast applies to duration before doubling, so 2.7 s gives 4 jumps.
        transform.DOJump(transform.position, 0.5f, (int)duration * 2, duration).SetEase(Ease.Linear).OnComplete(() => {
            callback();
        });
    }

    /// <summary>
    /// isAbove picks the backward sorting offset, otherwise the forward one; StopTweenAndInvoke
    /// resets it.
    /// </summary>
    public void DoInteractWithFurniture(string anim, float duration, UnityEngine.Events.UnityAction callback, bool isAbove = true) {
        if(isAbove) {
            sortingController.SetOffsetBackward();
        }
        else {
            sortingController.SetOffsetForward();
        }
        status = DormAIStatusType.Interacting;
        SetAnimation(anim, true);
        CommonController.Invoke(callback, duration, this);
    }

    public virtual void DoEmoji(string name) {

    }

    public virtual void EndEmoji() {
    }

    protected float remainEmojiTime;
    public void DoEmojiFlow(float duration) {
        remainEmojiTime = duration;
        DoEmojiLoop();
    }
    /// <summary>
    /// Shows an emoji every 4 to 5 s; when the next delay reaches the remaining time, ends at once.
    /// For 10 s, after 4.5 and 4.2, 1.3 remain, so EndEmoji runs at 8.7 s.
    /// </summary>
    private void DoEmojiLoop() {
        float delay = Random.Range(4f, 5f);
        if(delay >= remainEmojiTime) {
            EndEmoji();
        }
        else {
            remainEmojiTime -= delay;
            CommonController.Invoke(DoEmojiLoop, delay, this);
            DoEmoji(aiSelf.currentState.actionInfo.GetRandomEmoji());
        }
    }

    public void PauseAI() {
        aiSelf.PauseCurrentState();
    }

    /// <summary>
    /// Restarts a paused state, or rolls a new one if it was dropped.
    /// </summary>
    public void ResumeAI() {
        aiSelf.StartAI();
    }
}

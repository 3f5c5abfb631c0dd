/*
 * Pairs two characters for a chat. The initiator finds two free cells three apart horizontally
 * near the target and invites it with its cell and the opposite facing. Both then walk there, and
 * whoever arrives second starts the talk for both. The talk is jumps with emojis for talkTime,
 * then 2 s idle. Suspending or pausing one side does the same to the other.
 */
using UnityEngine;

public class DormAITalkState : DormAIState {
    private const int TALK_DISTANCE = 3;

    /// <summary>
    /// True for the initiator, false for the invited partner.
    /// </summary>
    public bool isPositive = true;
    public DormAIController aiTarget;
    private BoardVector targetCharaTargetPos;
    public bool isRight = true;
    private bool isInit;
    public float talkTime = 1;

    public DormAITalkState(DormAIActionInfo actionInfo, int weight, long targetId) : base(actionInfo, weight) {
        this.targetId = targetId;
    }

    public DormAITalkState(DormAIActionInfo actionInfo, int weight, DormCharacterController charaTarget) : base(actionInfo, weight) {
        aiTarget = charaTarget;
        // targetId holds the partner's gun.id to find it again on the floor.
        this.targetId = charaTarget.gun.id;
    }

    public DormAITalkState(DormAIActionInfo actionInfo, int weight, DormCharacterController charaTarget, BoardVector pos, bool isRight, float talkTime) : this(actionInfo, weight, charaTarget) {
        this.targetPos = pos;
        this.isRight = isRight;
        this.talkTime = talkTime;
        isPositive = false;
    }

    public override void StartAction(DormAIController aiController, UnityEngine.Events.UnityAction callbackOnExit, bool isOnStart) {
        if(aiTarget == null) {
            aiTarget = DormController.instance.listCharacterCurrentFloor.Find(c => c.gun.id == targetId);
        }
        if(aiTarget == null) {
            callbackOnExit();
            return;
        }

        // After the first start, a restart skips the search and invitation.
        if(isInit) {
            base.StartAction(aiController, callbackOnExit, isOnStart);
            return;
        }

        if(isPositive) {
            SetTalkPosition(aiTarget.posCurrent);
            // (-1,-1) here means no free pair was found.
            if(targetPos == new BoardVector(-1, -1)) {
                callbackOnExit();
                return;
            }
            // Both sides talk for the initiator's time.
            talkTime = time;
            aiTarget.aiSelf.InviteTalk(aiController, actionInfo.interactType, targetCharaTargetPos, !isRight, isOnStart, time);
        }
        isInit = true;
        base.StartAction(aiController, callbackOnExit, isOnStart);
    }

    /// <summary>
    /// Searches cells at growing Manhattan distance i from the target, up to gridWidth, trying each
    /// split j and i-j with four sign combinations. For each partner cell it tries this character 3
    /// cells right, facing left, then 3 left, facing right. The first pair with no barrier wins.
    /// </summary>
    private void SetTalkPosition(BoardVector posTargetCharaCurrent) {
        var furnitureBoard = DormController.instance.boardMain;
        for(int i = 0; i <= furnitureBoard.gridWidth; i++) {
            //四個方位，每一個都確認一輪
            for(int j = 0; j <= i; j++) {
                int y = i - j;
                for(int d = 0; d < 4; d++) {
                    BoardVector offset = new BoardVector(d % 2 == 0 ? j : -j, d / 2 == 0 ? y : -y);
                    BoardVector posTargetChara = posTargetCharaCurrent + offset;
                    BoardVector posMe = posTargetChara + new BoardVector(TALK_DISTANCE, 0);
                    if(!DormController.instance.boardMain.IsBarrier(posTargetChara) && !DormController.instance.boardMain.IsBarrier(posMe)) {
                        targetPos = posMe;
                        targetCharaTargetPos = posTargetChara;
                        isRight = false;
                        return;
                    }
                    posMe = posTargetChara - new BoardVector(TALK_DISTANCE, 0);
                    if(!DormController.instance.boardMain.IsBarrier(posTargetChara) && !DormController.instance.boardMain.IsBarrier(posMe)) {
                        targetPos = posMe;
                        targetCharaTargetPos = posTargetChara;
                        isRight = true;
                        return;
                    }
                }
            }
        }
    }

    protected override void EnterMainAction() {
        if(isRunning) {
            aiController.status = DormAIStatusType.Talking;
            aiController.SetAnimation("wait", true);
            // The first to arrive waits; the second starts its own talk and its partner's.
            if(aiTarget.status == DormAIStatusType.Talking) {
                MainAction();
                (aiTarget.aiSelf.currentState as DormAITalkState).TargetArrived();
            }
        }
    }

    public void TargetArrived() {
        if(isRunning) {
            MainAction();
        }
    }

    protected override void MainAction() {
        if(isRunning) {            
            aiController.SetAnimation(actionInfo.animName, true);
            aiController.SetPosition(targetPos);
            aiController.SetDirection(isRight);
            aiController.DoTalk(talkTime, OnJumpReturnEnd);
        }
    }

    private void OnJumpReturnEnd() {
        if(isRunning) {
            aiController.DoIdle("wait", 2, OnExit);
        }
    }

    /// <summary>
    /// Also ends the partner's running state and starts it on a new one.
    /// </summary>
    public override void Suspend() {
        base.Suspend();
        if(aiTarget.aiSelf.currentState.isRunning) {
            aiTarget.aiSelf.SuspendCurrentState();
            aiTarget.aiSelf.StartNewState();
        }
    }

    /// <summary>
    /// Pauses the partner too, if its state is running and started.
    /// </summary>
    public override void Pause() {
        base.Pause();
        if(aiTarget.aiSelf.currentState.isRunning && aiTarget.aiSelf.currentState.aiController != null) {
            aiTarget.aiSelf.PauseCurrentState();
        }
    }
}

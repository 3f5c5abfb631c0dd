/*
 * Runs a visit to a piece of furniture: claim an interact point, walk to the cell in front, jump
 * onto the point, play the action with emojis, jump back and idle 2 s before exiting. The point
 * index and furniture are kept in the state, so a paused and restarted visit reuses its point. The
 * point is released on finish or Suspend.
 */
using UnityEngine;

public class DormAIFurnitureState : DormAIState {
    public DormFurnitureController furnitureTarget;
    private Vector3 interactPos;
    private int interactIndex = -1;
    private bool isAbove = true;

    /// <summary>
    /// The furniture is resolved from targetId when the action starts.
    /// </summary>
    public DormAIFurnitureState(DormAIActionInfo actionInfo, int weight, long targetId) : base(actionInfo, weight) {
        this.targetId = targetId;
    }

    public DormAIFurnitureState(DormAIActionInfo actionInfo, int weight, DormFurnitureController furnitureController) : base(actionInfo, weight) {
        furnitureTarget = furnitureController;
        this.targetId = furnitureController.furniture.id;
    }

    public override void StartAction(DormAIController aiController, UnityEngine.Events.UnityAction callbackOnExit, bool isOnStart) {
        if(furnitureTarget == null) {
            furnitureTarget = DormController.instance.listFurnitureControllerCurrentFloor.Find(f => f.furniture.id == targetId);
        }
        if(furnitureTarget == null) {
            callbackOnExit();
            return;
        }

        // Walk target is the middle column just past the furniture's y extent; pos (4,6) with size
        // (3,2) gives (5,8).
        targetPos = furnitureTarget.furniture.pos + new BoardVector(furnitureTarget.furniture.info.size.x / 2, furnitureTarget.furniture.info.size.y);
        // A first start claims a free point; a restart reuses the claimed one.
        if(interactIndex < 0) {
            interactIndex = furnitureTarget.RequestOneInteractPosition(out interactPos);
        }
        else {
            interactPos = furnitureTarget.GetInteractPosition(interactIndex);
        }

        // With no free point, exiting lets DormAI roll another state.
        if(interactIndex < 0) {
            callbackOnExit();
            return;
        }
        furnitureTarget.SetInteractingAI(interactIndex, aiController);

        this.callbackOnExit = callbackOnExit;
        isRunning = true;
        this.aiController = aiController;
        // Starting in place skips the walk and the jump.
        if(isOnStart) {
            aiController.SetPosition(targetPos);
            aiController.SetDirection(furnitureTarget.furniture.info.interactDirectRight[interactIndex]);
            aiController.transform.position = interactPos;
            MainAction();
        }
        else {
            Move();
        }
    }

    protected override void EnterMainAction() {
        if(isRunning) {
            if(isAbove) {
                aiController.sortingController.SetOffsetBackward();
            }
            else {
                aiController.sortingController.SetOffsetForward();
            }
            aiController.SetAnimation("sit");
            aiController.SetDirection(furnitureTarget.furniture.info.interactDirectRight[interactIndex]);
            aiController.DoJumpTo(interactPos, OnEnterMainActionEnd);
        }
    }

    protected override void MainAction() {
        if(isRunning) {
            aiController.DoEmojiFlow(time);
            aiController.transform.position = interactPos;//to prevent cross-grid
            aiController.SetAnimation(actionInfo.animName);
            aiController.DoInteractWithFurniture(actionInfo.animName, time, OnMainActionEnd, true);
        }
    }

    /// <summary>
    /// Jumps back to the cell walked to, which is posCurrent.
    /// </summary>
    protected void OnMainActionEnd() {
        if(isRunning) {
            aiController.EndEmoji();
            aiController.SetAnimation("wait", true);
            aiController.DoJumpReturn(OnJumpReturnEnd);
        }
    }

    private void OnJumpReturnEnd() {
        if(isRunning) {
            furnitureTarget.SetInteractingAI(interactIndex, null);
            aiController.DoIdle("wait", 2, OnExit);
        }
    }

    public override void Suspend() {
        // Releases the point only if one was claimed and the state had started.
        if(interactIndex != -1 && aiController != null && furnitureTarget != null) {
            furnitureTarget.SetInteractingAI(interactIndex, null);
        }
        base.Suspend();
    }
}

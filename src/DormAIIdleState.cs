/*
 * Makes a character wander to a nearby cell, or settle where it was dropped, then play its idle
 * animation with emojis for the state's time before exiting.
 */
using UnityEngine;

public class DormAIIdleState : DormAIState {
    public bool isDrag;

    public DormAIIdleState(DormAIActionInfo actionInfo, int weight) : base(actionInfo, weight) {

    }

    public override void StartAction(DormAIController aiController, UnityEngine.Events.UnityAction callbackOnExit, bool isOnStart) {
        var furnitureBoard = DormController.instance.boardMain;
        // Without a target, picks one within 8 cells, clamped, upper bound exclusive: x 3 on a
        // 20-wide board gives 0 to 10. Repeats until the nearest cell differs from the current
        // one; a restart keeps it.
        if(targetPos.x < 0 || targetPos.y < 0) {
            BoardVector randomTarget;
            do {
                BoardVector posCurrent = aiController.posCurrent;
                
                int furnitureMainBoardWidth = furnitureBoard.gridWidth;
                int furnitureMainBoardHeight = furnitureBoard.gridHeight;
                int x = Random.Range(Mathf.Clamp(posCurrent.x - 8, 0, furnitureMainBoardWidth), Mathf.Clamp(posCurrent.x + 8, 0, furnitureMainBoardWidth));
                int y = Random.Range(Mathf.Clamp(posCurrent.y - 8, 0, furnitureMainBoardHeight), Mathf.Clamp(posCurrent.y + 8, 0, furnitureMainBoardHeight));
                targetPos = furnitureBoard.GetNearestPos(new BoardVector(x, y));
            } while(targetPos == aiController.posCurrent);
        }
        this.callbackOnExit = callbackOnExit;
        isRunning = true;
        this.aiController = aiController;
        if(isOnStart) {
            // posCurrent is set first so DoJumpReturn lands on the drop cell; clearing the flag
            // stops a restart from jumping again.
            if(isDrag) {
                isDrag = false;
                aiController.status = DormAIStatusType.Idle;
                aiController.SetAnimation("wait", true);
                aiController.posCurrent = targetPos;
                aiController.DoJumpReturn(MainAction);
            }
            else {
                aiController.SetPosition(targetPos);
                MainAction();
            }
        }
        else {
            Move();
        }
    }

    protected override void MainAction() {
        if(isRunning) {
            aiController.DoEmojiFlow(time);
            aiController.DoIdle(actionInfo.animName, time, OnExit);
        }
    }
}

/*
 * Holds one dorm character's desire per action and picks its next activity by weighted random
 * choice, then drives the chosen DormAIState. RollNewAction makes a candidate for each usable
 * action: one per free furniture, one per willing partner, or one idle. Each candidate weighs
 * desire+1. SetCurrentState sets the chosen state's duration and spreads that action's desire to
 * the others. States are started with StartNewState as their exit callback, so a finished state
 * immediately rolls and starts the next. A null currentState means a new roll on the next
 * GetCurrentState.
 */
using UnityEngine;
using System.Collections.Generic;

public class DormAI {
    /// <summary>
    /// Starting desire per action is its up rate times this; up rates 2, 3, 5 start at 20, 30, 50.
    /// </summary>
    private const int INIT_DESIRE_MULTIPLIER = 10;

    public DormAIInfo aiInfo;
    public int[] desires;
    /// <summary>
    /// Per action, whether it may receive desire in ReassignDesires; rebuilt by RefreshDesireOpen
    /// on each state change.
    /// </summary>
    public bool[] desireOpen;
    public int stateNow;
    public DormAIController aiController;

    public DormAIState currentState;

    public DormAI(DormAIInfo info) {
        this.aiInfo = info;
        Init();
    }

    public void SetController(DormAIController aiController) {
        this.aiController = aiController;
        if(currentState != null) {
            currentState.aiController = this.aiController;
        }
    }

    private void Init() {
        desires = new int[aiInfo.length];
        for(int i = 0; i < desires.Length; i++) {
            desires[i] = aiInfo.upRates[i] * INIT_DESIRE_MULTIPLIER;
        }
        
        desireOpen = new bool[aiInfo.length];
        for(int i = 0; i < desireOpen.Length; i++) {
            desireOpen[i] = true;
        }
    }

    /// <summary>
    /// Non-furniture actions stay open; a furniture action is open when any furniture of its type
    /// is on the current floor, whether or not it has a free interact point.
    /// </summary>
    private void RefreshDesireOpen() {
        for(int i = 0; i < aiInfo.length; i++) {
            if(aiInfo.actions[i].interactType != -1) {
                desireOpen[i] = true;
            }
            else {
                //檢測家具
                var findFurniture = DormController.instance.listFurnitureCurrentFloor.Find(f => f.info.type == aiInfo.actions[i].furnitureType);
                desireOpen[i] = findFurniture != null;
            }
        }
    }

    public DormAIState GetCurrentState() {
        if(currentState == null) {
            RollNewAction();
        }
        return currentState;
    }

    /// <summary>
    /// Talk candidates are other characters on the floor that are moving or idle, not already in a
    /// talk state, and have an action of the same interact type. Adding 1 gives zero desire a
    /// chance, and more furniture or partners raise an action's odds.
    /// </summary>
    private void RollNewAction() {
        currentState = null;
        List<DormAIState> listAvaliableState = new List<DormAIState>();
        int totalWeight = 0;
        for(int indexAction = 0; indexAction < desires.Length; indexAction++) {
            if(aiInfo.actions[indexAction].interactType == -1) {
                //檢測家具
                List<DormFurnitureController> listFu = DormController.instance.listFurnitureControllerCurrentFloor.FindAll(f => f.furniture.info.type == aiInfo.actions[indexAction].furnitureType && f.HasAvailableInteractPoint());
                foreach(DormFurnitureController fuController in listFu) {
                    DormAIFurnitureState state = new DormAIFurnitureState(aiInfo.actions[indexAction], desires[indexAction] + 1, fuController);
                    totalWeight += desires[indexAction] + 1;
                    listAvaliableState.Add(state);
                }
            }
            else if(aiInfo.actions[indexAction].interactType == (int)DormController.interactType.Idle) {
                DormAIIdleState state = new DormAIIdleState(aiInfo.actions[indexAction], desires[indexAction] + 1);
                totalWeight += desires[indexAction] + 1;
                listAvaliableState.Add(state);
            }
            else {
                foreach(var otherAI in DormController.instance.listCharacterCurrentFloor) {
                    if(otherAI.aiSelf == this) {
                        continue;
                    }
                    if(otherAI.status != DormAIStatusType.Moving && otherAI.status != DormAIStatusType.Idle) {
                        continue;
                    }
                    if(otherAI.aiSelf.currentState is DormAITalkState) {
                        continue;
                    }
                    bool isMatch = false;
                    for(int index = 0, count = otherAI.aiSelf.aiInfo.length; index < count; index++) {
                        if(otherAI.aiSelf.aiInfo.actions[index].interactType == aiInfo.actions[indexAction].interactType) {
                            isMatch = true;
                            break;
                        }
                    }
                    if(!isMatch) {
                        continue;
                    }
                    DormAITalkState state = new DormAITalkState(aiInfo.actions[indexAction], desires[indexAction] + 1, otherAI);
                    totalWeight += desires[indexAction] + 1;
                    listAvaliableState.Add(state);
                }
            }
        }
        // Cumulative pick: weights 21, 31, 51 total 103; a roll of 25 passes 21 but is below 52,
        // so the second candidate wins. With no candidates nothing is chosen and currentState
        // stays null.
        int total = Random.Range(0, totalWeight);
        int weightState = 0;
        for(int indexState = 0, count = listAvaliableState.Count; indexState < count; indexState++) {
            weightState += listAvaliableState[indexState].weight;
            if(total < weightState) {
                SetCurrentState(listAvaliableState[indexState]);
                break;
            }
        }
    }

    private void SetCurrentState(DormAIState state) {
        currentState = state;
        int index = GetIndexOfAction(currentState.actionInfo);
        // Duration is minTime plus timeWeight times desire over the sum of the other actions' up
        // rates, in integer division; up rates 2, 3, 5 with action 2 at desire 50 add 10 times
        // timeWeight.
        currentState.time = aiInfo.minTime[index];
        if(aiInfo.length > 1) {
            int totalWeightExcludeIndex = 0;
            for(int i = 0; i < aiInfo.length; i++) {
                if(i != index) {
                    totalWeightExcludeIndex += aiInfo.upRates[i];
                }
            }
            currentState.time += aiInfo.timeWeight[index] * (desires[index] / totalWeightExcludeIndex);
        }
        // Open flags must be current before ReassignDesires, which feeds only open actions.
        RefreshDesireOpen();
        ReassignDesires(index);
    }

    private int GetIndexOfAction(DormAIActionInfo info) {
        int indexAction = -1;
        for(int i = 0; i < aiInfo.length; i++) {
            if(aiInfo.actions[i].id == info.id) {
                indexAction = i;
                break;
            }
        }
        return indexAction;
    }

    /// <summary>
    /// Moves the chosen desire, in whole multiples of the open up-rate sum, to all open actions
    /// including the chosen one. With up rates 2, 3, 5, all open, and desire 57 at index 2: left 7,
    /// total 50. Five passes add 10, 15 and 25, so index 2 ends at 32 and the sum is unchanged.
    /// </summary>
    private void ReassignDesires(int index) {
        if(aiInfo.length <= 1) {
            return;
        }
        int totalWeightExcludeIndex = 0;
        for(int i = 0; i < aiInfo.length; i++) {
            if(desireOpen[i]) {
                totalWeightExcludeIndex += aiInfo.upRates[i];
            }
        }
        int left = desires[index] % totalWeightExcludeIndex;
        int total = desires[index] - left;
        desires[index] = left;
        if(total == 0) {
            return;
        }
        while(total > 0) {
            for(int i = 0; i < aiInfo.length; i++) {
                if(desireOpen[i]) {
                    desires[i] += aiInfo.upRates[i];
                    total -= aiInfo.upRates[i];
                }
            }
        } 
    }

    #region New
    public void StartAI() {
        // Restarts a kept state that isn't running, such as a paused one, placing the character at
        // its target at once; with no state, rolls one first.
        if(GetCurrentState() != null && !currentState.isRunning) {
            GetCurrentState().StartAction(aiController, StartNewState, true);
        }
    }

    /// <summary>
    /// Exit callback of every started state: drops the finished state and starts a fresh one that
    /// walks to its target.
    /// </summary>
    public void StartNewState() {
        currentState = null;
        if(GetCurrentState() != null) {
            currentState.StartAction(aiController, StartNewState, false);
        }
    }

    /// <summary>
    /// The next GetCurrentState rolls anew; nothing here starts the new state.
    /// </summary>
    public void SuspendCurrentState() {
        if(currentState != null) {
            currentState.Suspend();
            currentState = null;
        }
    }

    public void PauseCurrentState() {
        if(currentState != null) {
            currentState.Pause();
        }
    }

    /// <summary>
    /// Uses the given furniture with the first furniture action of its type; returns false if there
    /// is none.
    /// </summary>
    public bool ForceDoAction(DormFurnitureController furniture) {
        DormAIActionInfo info = null;
        for(int i = 0; i < aiInfo.length; i++) {
            if(aiInfo.actions[i].interactType == -1 && aiInfo.actions[i].furnitureType == furniture.furniture.info.type) {
                info = aiInfo.actions[i];
                break;
            }
        }
        if(info == null) {
            return false;
        }
        DormAIFurnitureState state = new DormAIFurnitureState(info, 0, furniture);
        SetCurrentState(state);
        GetCurrentState().StartAction(aiController, StartNewState, true);
        return true;
    }

    /// <summary>
    /// After a drop at pos, runs the first idle action with isDrag so the idle state jumps the
    /// character onto the grid there.
    /// </summary>
    public void ForceDoAction(BoardVector pos) {
        DormAIActionInfo info = null;
        for(int i = 0; i < aiInfo.length; i++) {
            if(aiInfo.actions[i].interactType == (int)DormController.interactType.Idle) {
                info = aiInfo.actions[i];
                break;
            }
        }
        if(info == null) {
            return;
        }

        DormAIIdleState state = new DormAIIdleState(info, 0);
        state.targetPos = pos;
        state.isDrag = true;
        SetCurrentState(state);
        GetCurrentState().StartAction(aiController, StartNewState, true);
    }

    /// <summary>
    /// Called by another character's initiating talk state: suspends this state and starts a
    /// passive talk at the given cell, facing and time, teleporting or walking as the initiator
    /// does.
    /// </summary>
    public bool InviteTalk(DormAIController aiTarget, int interactType, BoardVector pos, bool isRight, bool isOnStart, float time) {
        DormAIActionInfo info = null;
        for(int i = 0; i < aiInfo.length; i++) {
            if(aiInfo.actions[i].interactType == interactType) {
                info = aiInfo.actions[i];
                break;
            }
        }
        if(info == null) {
            return false;
        }
        SuspendCurrentState();
        DormAITalkState state = new DormAITalkState(info, 0, aiTarget as DormCharacterController, pos, isRight, time);
        SetCurrentState(state);
        GetCurrentState().StartAction(aiController, StartNewState, isOnStart);
        return info != null;
    }

    #endregion New
}

/*
 * Keeps a stack of back actions, each tied to its button, and runs the newest one when Escape is
 * pressed. Push appends an entry and makes it current. Pop first closes an open
 * HomeUserInfoController and stops there. Otherwise, if no guide is present and no deployment
 * animation is playing, it passes the current entry to Remove, which runs its action only if the
 * button is still active and then drops the entry. The manager survives scene loads, and each load
 * empties the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIManager : _tBaseUIInstance<UIManager>
{
    public class ActionExButton
    {
        public UnityEngine.Events.UnityAction action;
        public ExButton button;
    }
    public List<ActionExButton> listAction = new List<ActionExButton>();

    /// <summary>
    /// Push sets this to the stack size, and every Remove call decrements it, even one that removes
    /// nothing.
    /// </summary>
    public int state = -1;

    private ActionExButton currentAction = new ActionExButton();

    protected override void InitUIElements()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void OnLevelWasLoaded()
    {
        currentAction = null;
        for (int i = 0, imax = listAction.Count; i < imax; ++i)
        {
            if (listAction[i] != null)
                listAction[i] = null;
        }
        listAction.Clear();
    }

    public void Pop()
    {
        if (_tBaseUIInstance<HomeUserInfoController>.Instance != null)
        {
            _tBaseUIInstance<HomeUserInfoController>.Instance.Close();
            return;
        }
        if (listAction != null )
        {
            if (GuideManagerController.Instance == null && GameObject.Find("Canvas/GuideManager(Clone)")==null)
            {
                if (_tBaseUIInstance<DeploymentController>.Instance == null
                    || (_tBaseUIInstance<DeploymentController>.Instance != null && DeploymentController.playAniming == false))
                {
                    Remove(currentAction);
                }
            }
         
        }
    }

    public void Remove(ActionExButton action)
    {
        --state;
        if (currentAction == null)
            return;

        // A destroyed button compares equal to null in Unity, so its action is skipped but the
        // entry is still removed.
        if (currentAction.button == null)
        {
            Next(action);
            return;
        }

        if (currentAction.button.gameObject.activeInHierarchy)
            currentAction.action();
        Next(action);
    }

    private void Next(ActionExButton action)
    {
        listAction.Remove(action);
        ClearList();
    }

    /// <summary>
    /// Makes the last entry current, or sets it to null when the list is empty.
    /// </summary>
    private void ClearList()
    {
        if (listAction.Count != 0)
            currentAction = listAction[listAction.Count - 1];

        if (listAction.Count == 0)
        {
            currentAction = null;
        }
    }

    public void Remove(ExButton button)
    {
        --state;
        // Walks backward so removals do not shift the entries still to be visited; every entry
        // with this button is removed.
        for (int i = listAction.Count - 1; i >= 0; --i)
        {
            if (listAction[i].button == button)
                listAction.Remove(listAction[i]);
        }
        ClearList();
    }

    public void Push(UnityEngine.Events.UnityAction uAction, ExButton button)
    {
        ActionExButton action = new ActionExButton();
        action.action = uAction;
        action.button = button;
        listAction.Add(action);
        currentAction = action;

        state = listAction.Count;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Pop();
    }
}

/*
 * Runs a timed key-sequence challenge. StartEvent picks actionsCount random actions, clones and
 * enables each, and shows its key label in the grid. Each clone's started handler checks a press
 * against the step at curActionIndex, and either completes that step or fails the event. Update
 * shakes the camera at intervals and counts curTime down, failing the event if steps remain when
 * time runs out. A failure calls TwoHandsClimb.Release and marks every element failed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.UI;

public class QuickTimeEvent : MonoBehaviour
{
    [SerializeField] private int actionsCount = 3;
    [SerializeField] private float timeSet = 3;
    [SerializeField] private Transform target;
    [SerializeField] private InputAction[] actions;
    [SerializeField] private float timeBarChangeSpeed = 5;
    private string[] actionChars;
    private float curTime;

    [Header("UI")]
    [SerializeField] private Image timeBar;
    [SerializeField] private ActionElement actionElementPrefab;
    [SerializeField] private Transform grid;
    private List<ActionElement> curElements = new List<ActionElement>();

    [Header("Shake")]
    [SerializeField] private float shakePower;
    [SerializeField] private float shakeDuration;
    private int curActionIndex;
    private List<InputAction> curActions = new List<InputAction>();
    
    /// <summary>
    /// Set by the first instance to wake; later instances only log an error and otherwise keep
    /// running.
    /// </summary>
    public static QuickTimeEvent Instance { get; private set; }
    private string lastActionChar = string.Empty;
    private bool isActive;
    private bool isDoubleChar;
    private float prevShakeTime;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogError($"More than one instance of {nameof(QuickTimeEvent)} in the scene!");
        }

        // Caches one label per action.
        actionChars = new string[actions.Length];
        for (int i = 0; i < actions.Length; i++)
        {
            actionChars[i] = GetActionChar(actions[i]);
        }
    }

    private string GetActionChar(InputAction action)
    {
        // Steps are matched by this label, the upper-cased last character of the first binding's
        // text, so actions with equal labels count as the same key.
        return action.bindings[0].ToString().ToUpper().Last().ToString();
    }

    private void Clear()
    {
        foreach (ActionElement el in curElements)
        {
            Destroy(el.gameObject);
        }

        foreach (InputAction action in curActions)
        {
            action.Disable();
            action.Dispose();
        }

        curElements.Clear();
        curActions.Clear();
    }

    private void OnDestroy()
    {
        Clear();
    }

    public void StartEvent()
    {
        if (isActive)
        {
            return;
        }

        isActive = true;
        curTime = timeSet;
        curActionIndex = 0;
        lastActionChar = string.Empty;
        Clear();

        for (int i = 0; i < actionsCount; i++)
        {
            ActionElement el = Instantiate(actionElementPrefab, grid);
            
            int ind = Random.Range(0, actions.Length);
            // Each step gets its own clone, which Clear later disables and disposes, so the
            // configured actions are left untouched.
            InputAction action = actions[ind].Clone();

            el.CurrentText = actionChars[ind];

            // All clones are enabled at once, so one press raises started on every step sharing
            // that key; the handler decides which call counts.
            action.Enable();

            action.started += a =>
            {
                // Set when two consecutive steps share a key. It swallows the other handler calls
                // from the same press until Update clears it, so one press completes only one step.
                if (isDoubleChar)
                {
                    return;
                }

                // Ignores presses with the key that just completed a step: that one press also
                // reaches the other clones sharing its key, and they would otherwise fail the next
                // step.
                if(curActionIndex >= curActions.Count || GetActionChar(action) == lastActionChar)
                {
                    return;
                }

                if (!isActive)
                {
                    return;
                }

                if (GetActionChar(curActions[curActionIndex]) != GetActionChar(action))
                {
                    FailAction();
                    return;
                }

                string curChar = GetActionChar(action);

                // When the next step is on a different key, lastActionChar filters the rest of
                // this press; when it is on the same key it cannot, so isDoubleChar does that
                // instead.
                if (curActions.Count > curActionIndex + 1)
                {
                    if (GetActionChar(curActions[curActionIndex + 1]) != curChar)
                    {
                        lastActionChar = curChar;
                    }
                    else
                    {
                        isDoubleChar = true;
                    }
                }

                curElements[curActionIndex].Complete();
                curActionIndex++;

                if(curActionIndex < actionsCount)
                {
                    curActions[curActionIndex].Enable();
                }
                else
                {
                    isActive = false;
                }
            };

            curActions.Add(action);
            curElements.Add(el);
        }
    }

    private void FailAction()
    {
        TwoHandsClimb.Release();
        isActive = false;

        foreach (ActionElement el in curElements)
        {
            el.Fail();
        }
    }

    private void Update()
    {
        // Every handler call of this frame's presses has run.
        isDoubleChar = false;

        if (Input.GetKeyDown(KeyCode.H))
        {
            StartEvent();
        }

        timeBar.fillAmount = Mathf.Lerp(timeBar.fillAmount, curTime / timeSet, timeBarChangeSpeed * Time.deltaTime);

        if (!isActive)
        {
            curTime = 0;
            return;
        }

        // Rounds time down to steps of 1/shakeDuration seconds, so a shake fires each time a step
        // boundary passes; with shakeDuration 4 that is every 0.25 seconds.
        float shakeTimer = Mathf.Floor(Time.timeSinceLevelLoad * shakeDuration) / shakeDuration;
        if(shakeTimer != prevShakeTime)
        {
            prevShakeTime = shakeTimer;
            CameraFollow.Shake(shakePower);
        }

        curTime -= Time.deltaTime;

        if (curTime <= 0)
        {
            // Running out of time with steps left is a failure; otherwise the event simply ends.
            if (curActionIndex < actionsCount)
            {
                FailAction();
            }
            else
            {
                isActive = false;
            }
        }
    }
}

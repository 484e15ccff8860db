/*
 * Runs a pair of previous and next page buttons through an open and close cycle tied to their
 * Tweener animations. Awake resets the state to Closed, hides both buttons and turns raycasts off.
 * Open shows the buttons and plays their tweens, and Close reverses them. OnFinishedTween, when
 * called after a tween ends, moves the in-between states Open and Close on to Opened and Closed.
 * The group takes input again only when opening finishes or OnFinishedPaginate runs, so taps
 * during an animation are not received.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Extra.UI;

public class UIPaginateButton : MonoBehaviour
{
    // Types

    public enum State
    {
        /// <summary>
        /// Closed and Opened are resting states, while Open and Close mark a tween that is still
        /// running in that direction.
        /// </summary>
        Closed,
        Open,
        Opened,
        Close,
    }

    // Public

    public CanvasGroup  canvasGroup;
    public bool         openOnStart;
    public bool         quickPaginate;
    public bool         blocksRaycasts { get { return canvasGroup.blocksRaycasts; } set { canvasGroup.blocksRaycasts = value; } }
    public bool         interactable { get { return canvasGroup.interactable; } set { canvasGroup.interactable = value; } }

    [Header("Widgets")]
    public Button   prevButton;
    public Button   nextButton;

    [Header("Events")]
    public UnityEvent   onClickPrev = new UnityEvent();
    public UnityEvent   onClickNext = new UnityEvent();

    // Private

    private State   state;

	void Awake()
    {
        Initialize();
    }

    void Start()
    {
        if (openOnStart == true)
        {
            Open();
        }
    }

    public void Initialize()
    {
        blocksRaycasts = false;
        state = State.Closed;
        prevButton.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);
    }
    
    public void Open(bool _force = false)
    {
        // Unless forced, a call made while already opening or open is ignored, so calling Open
        // again does not restart the tweens.
        if (_force == true || (state != State.Open && state != State.Opened))
        {
            // Input stays off until OnFinishedTween moves the state from Open to Opened.
            blocksRaycasts = false;
            state = State.Open;
            prevButton.gameObject.SetActive(true);
            prevButton.GetComponent<Tweener>().Play();
            nextButton.gameObject.SetActive(true);
            nextButton.GetComponent<Tweener>().Play();
        }
    }

    public void Close(bool _force = false)
    {
        if (_force == true || (state != State.Close && state != State.Closed))
        {
            blocksRaycasts = false;
            state = State.Close;
            // A normal close keeps the buttons active so the reversed tween can play, and the
            // state reaches Closed only through OnFinishedTween. A forced close hides the buttons
            // at once but still leaves the state at Close.
            if (_force == false )
            {
                prevButton.GetComponent<Tweener>().Reverse();
                nextButton.GetComponent<Tweener>().Reverse();
            }
            else
            {
                prevButton.gameObject.SetActive(false);
                nextButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns input back on after a page turn. The click handlers call it themselves, right after
    /// raising their event, when quickPaginate is set.
    /// </summary>
    public void OnFinishedPaginate()
    {
        blocksRaycasts = true;
    }

    public void OnClickPrev()
    {
        onClickPrev.Invoke();
        if (quickPaginate == true)
        {
            OnFinishedPaginate();
        }
    }

    public void OnClickNext()
    {
        onClickNext.Invoke();
        if (quickPaginate == true)
        {
            OnFinishedPaginate();
        }
    }
    
    public void OnFinishedTween()
    {
        // Only the in-between states change here: Open becomes Opened with input enabled, and
        // Close becomes Closed. A call made in a resting state does nothing.
        switch (state)
        {
            case State.Closed:
            {
                break;
            }
            
            case State.Open:
            {
                blocksRaycasts = true;
                state = State.Opened;
                break;
            }
            
            case State.Opened:
            {
                break;
            }
            
            case State.Close:
            {
                state = State.Closed;
                break;
            }
        }
    }
}

/*
 * Drives one Animator layer. Play restarts stateName from time zero at speed 1, PlayEnd starts
 * endStateName at whatever speed is current, and Skip raises the speed so the running state
 * reaches its end almost at once. playingTime reads the current state's normalized time, clamped
 * to 0..1. isPlaying is true while that value is below 1. Both getters also store their result in
 * a serialized field.
 */
using System;
using UnityEngine;

public class AnimatorPlayer : MonoBehaviour
{
    public Animator animator = null;
    public int layerIndex = 0;
    public string stateName = String.Empty;
    public string endStateName = String.Empty;
    [SerializeField]
    private float m_playingTime = 0.0f;
    public float playingTime
    {
        get
        {
            // With no animator, the time reads as 1, so isPlaying reports false.
            if (animator != null)
                m_playingTime = Mathf.Clamp01(animator.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime);
            else
                m_playingTime = 1.0f;

            return m_playingTime;
        }
    }

    [SerializeField]
    private bool m_isPlaying = false;
    public bool isPlaying
    {
        get
        {
            m_isPlaying = playingTime < 1.0f;
            return m_isPlaying;
        }
    }

    void OnEnable()
    {
        // Resetting the speed here undoes a Skip that was left in force when the component was
        // last disabled.
        NormalSpeed();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Reset runs when the component is added or reset in the editor. It picks up a sibling
    /// Animator and uses that object's name as the default state.
    /// </summary>
    void Reset()
    {
        animator = GetComponent<Animator>();
        if (animator != null)
            stateName = animator.name;
    }

    public void Play()
    {
        NormalSpeed();
        PlayInternal(stateName);
    }

    public void Skip()
    {
        if (animator != null)
            SkipSpeed();
    }

    public void PlayEnd()
    {
        PlayInternal(endStateName);
    }

    private void PlayInternal(string _stateName)
    {
        // A normalized start time of 0 restarts the state from its beginning, even if it is
        // already playing.
        if (animator != null)
            animator.Play(_stateName, layerIndex, 0.0f);
    }

    private void NormalSpeed()
    {
        if (animator != null)
            animator.speed = 1.0f;
    }

    private void SkipSpeed()
    {
        // This speed stays until NormalSpeed runs, through Play or OnEnable.
        if (animator != null)
            animator.speed = 99999.0f;
    }
}

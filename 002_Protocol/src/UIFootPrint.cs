using System.Collections;
using UnityEngine;

/// <summary>
/// The footprints along one bingo line. Walk shows the steps one after another, stepInterval
/// seconds apart, and isWalking holds until the last one shows; Clear hides them all.
/// </summary>
public class UIFootPrint : MonoBehaviour
{
    // Public

    public GameObject[] steps = new GameObject[0];
    // Seconds between two steps (chosen: nothing in the code gives the pace).
    public float        stepInterval = 0.1f;

    public bool         isWalking { get; private set; }

    public void Clear()
    {
        StopAllCoroutines();
        isWalking = false;
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].SetActive(false);
        }
    }

    public void Walk()
    {
        Clear();
        isWalking = true;
        StartCoroutine(WalkSteps());
    }

    // Private

    private IEnumerator WalkSteps()
    {
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].SetActive(true);
            yield return new WaitForSeconds(stepInterval);
        }
        isWalking = false;
    }
}

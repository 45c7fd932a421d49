/*
 * Drives a SpaceD_StepBar on the same GameObject through an endless down-and-up step animation.
 * Start finds the bar and, if there is one, launches the FillProgress coroutine, which changes the
 * step and then waits stepDelay seconds before the next change.
 */
using System.Collections;
using UnityEngine;

public class StepBarTest : MonoBehaviour
{

    SpaceD_StepBar bar;

    public float stepDelay = 0.5f;

    void Start()
    {
        bar = GetComponent<SpaceD_StepBar>();
        // Without a bar the component disables itself and the coroutine never starts.
        if (bar == null)
        {
            enabled = false;
            return;
        }

        StartCoroutine("FillProgress");
    }

    /// <summary>
    /// Runs the steps 5,4,3,2,1,0,1,2,3,4 and then starts again at 5, so one cycle is ten steps;
    /// with stepDelay 0.5 a cycle takes 5 seconds.
    /// </summary>
    IEnumerator FillProgress()
    {
        bar.SetStep(5);
        yield return new WaitForSeconds(stepDelay);
        bar.SetStep(4);
        yield return new WaitForSeconds(stepDelay);
        bar.SetStep(3);
        yield return new WaitForSeconds(stepDelay);
        bar.SetStep(2);
        yield return new WaitForSeconds(stepDelay);
        bar.SetStep(1);
        yield return new WaitForSeconds(stepDelay);
        bar.SetStep(0);
        yield return new WaitForSeconds(stepDelay);
        bar.SetStep(1);
        yield return new WaitForSeconds(stepDelay);
        bar.SetStep(2);
        yield return new WaitForSeconds(stepDelay);
        bar.SetStep(3);
        yield return new WaitForSeconds(stepDelay);
        bar.SetStep(4);
        yield return new WaitForSeconds(stepDelay);
        // Restarts by name, so this string must match the method name.
        StartCoroutine("FillProgress");
    }
}

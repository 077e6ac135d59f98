/*
 * A coroutine that waits delaySeconds in scaled time, then calls action; start it with
 * StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class DelayToInvoke : MonoBehaviour
{

    public static IEnumerator DelayToInvokeDo(System.Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//  <summary>
//  Activates each of the gameobjects in the specified array with a time interval of 0.5 seconds in between each object.
//  </summary>

internal sealed class ActivateRandomTimed : MonoBehaviour
{
    public GameObject[] toActivated;

    private void OnEnable()
    {
        // Each enable starts a new pass, so objects switched off in between are switched on again
        // from the first one.
        StartCoroutine(ActivateWithTime());
    }

    private IEnumerator ActivateWithTime()
    {
        for (int i = 0; i < toActivated.Length; i++)
        {
            toActivated[i].SetActive(true);
            // The wait follows each activation, so the first object appears at once and the last
            // one 0.5 seconds before the coroutine ends.
            yield return new WaitForSeconds(0.5f);
        }
    }
}

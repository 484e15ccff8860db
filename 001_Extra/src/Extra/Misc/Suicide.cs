/*
 * Destroys its own GameObject suicideTime seconds of scaled time after Start, by waiting in a
 * coroutine Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Extra.Misc
{
    public class Suicide : MonoBehaviour
    {
        public float suicideTime = 1f;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(suicideTime);
            Destroy(gameObject);
        }
    }
}

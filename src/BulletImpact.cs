/*
 * Destroys its own game object half a second after Start, using a coroutine timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletImpact : MonoBehaviour
{

    void Start()
    {
        StartCoroutine(Destroy());
    }

    IEnumerator Destroy()
    {
        yield return new WaitForSeconds(0.5f);
        // Because an argument is passed, this calls Object.Destroy and not the coroutine of the
        // same name.
        Destroy(gameObject);
    }
}

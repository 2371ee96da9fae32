/*
 * Caches the Animator in Start, and PlayExplosion replays its Explosion state from time zero, so
 * Start must run before PlayExplosion.
 */
using UnityEngine;

public class LightAnimationExplosion : MonoBehaviour
{
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
       
    }

    public void PlayExplosion()
    {
        animator.Play("Explosion", -1, 0f);
        
    }

}

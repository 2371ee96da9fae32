/*
 * Destroys this object when its trigger touches a collider tagged Light or Objects, or when it
 * collides with a body tagged Objects.
 */
using UnityEngine;

public class BulletMainMenu : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Light"))
        {
            Destroy(gameObject);
        }

        if (collision.CompareTag("Objects"))
        {
            Destroy(gameObject);
        }

    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Objects"))
        {
            Destroy(gameObject);
        }

    }

}

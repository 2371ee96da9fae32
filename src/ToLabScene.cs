/*
 * When the Player enters this trigger, saves its health and ammo to PlayerPrefs under "health" and
 * "Ammo", then loads the Level_Lab level through SceneChanger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ToLabScene : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            float health = other.GetComponent<Player>().health;
            PlayerPrefs.SetFloat("health", health);

            int ammo = other.GetComponent<Player>().Ammo;
            PlayerPrefs.SetInt("Ammo", ammo);
            SceneChanger.lLevel_Lab.Load();
        }
    }
}

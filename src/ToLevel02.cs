/*
 * When the Player enters this trigger, saves its health and ammo to PlayerPrefs and fires the
 * fadeOut animator trigger. About 1.5 seconds later it loads the level named by SceneName.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ToLevel02 : MonoBehaviour
{
    /// <summary>
    /// Must match the name of a Level in SceneChanger.allLevels; otherwise the load only logs a
    /// warning.
    /// </summary>
    public string SceneName;
    public Animator fadeOut;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            float health = other.GetComponent<Player>().health;
            PlayerPrefs.SetFloat("health", health);

            int ammo = other.GetComponent<Player>().Ammo;
            PlayerPrefs.SetInt("Ammo", ammo);
            StartCoroutine(FadeOut());
        }
    }

    IEnumerator FadeOut()
    {
        fadeOut.SetTrigger("fadeOut");
        yield return new WaitForSeconds(1.5f);
        // Loaded through SceneChanger, which unloads the open level and keeps its own scene.
        SceneChanger.Load(SceneName);
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

public class FinalCuteScene : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // A single-mode load closes every open scene and goes around the SceneChanger flow.
            SceneManager.LoadScene("Level Lab");
        }
    }
}

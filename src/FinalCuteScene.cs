using UnityEngine;
using UnityEngine.SceneManagement;

public class FinalCuteScene : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // Loaded through SceneChanger, which keeps its own scene open beside the level.
            SceneChanger.lLevelLab.Load();
        }
    }
}

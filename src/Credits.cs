/*
 * On start, loads the Credits level through its static SceneChanger entry.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    void Start()
    {
        SceneChanger.lCredits.Load();
    }
}

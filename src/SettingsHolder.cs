/*
 * Holds global settings in static fields, readable without an instance: master volume, difficulty
 * (default Hard) and left-panel mode (default always hidden).
 */
using UnityEngine;

public class SettingsHolder : MonoBehaviour
{
    public enum typeOfDifficulty
    {
        Easy,
        Normal,
        Hard,
        Impossible
    }

    public enum typeOfLeftPanel
    {
        AlwaysSee,
        AlwaysHiden
    }

    public static float commonSound = 1f;

    public static typeOfDifficulty difficulty = typeOfDifficulty.Hard;
    public static typeOfLeftPanel hideLeftPanelMode = typeOfLeftPanel.AlwaysHiden;
    
    void Start()
    {
        
    }

    void Update()
    {
    }
}

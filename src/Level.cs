/*
 * Describes one scene that SceneChanger can load additively. Each Level adds itself to
 * SceneChanger.allLevels when it is constructed. SceneChanger fills in the scene handle and the
 * loaded flag, and it fires OnLoadLevel, OnUnloadLevel and isRestared. activeObjects stores the
 * root active states captured during an inactive load, and SetActiveOriginal restores them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

[System.Serializable]
public class Level
{
    [HideInInspector] public Scene scene;
    public string name;
    public TypeLevelSection section = TypeLevelSection.Game;
    [HideInInspector] public bool isWasPlayed = false;
    [HideInInspector] public bool isLoaded = false;
    public bool dontUnloadThisScene = false;
    public UnityEvent isRestared;
    /// <summary>
    /// Holds each root's own active flag in root order, appended when SceneChanger loads the scene
    /// with inactive set. SetActiveOriginal reads the list back by index.
    /// </summary>
    [HideInInspector] public List<bool> activeObjects = new List<bool>(10);

    [HideInInspector] public UnityEvent OnUnloadLevel = new UnityEvent();
    [HideInInspector] public UnityEvent OnLoadLevel = new UnityEvent();

    public Level(string name = "", TypeLevelSection levelSection = TypeLevelSection.Game, bool dontUnloadThisScene = false)
    {
        this.name = name;
        this.section = levelSection;
        SceneChanger.allLevels.Add(this);
        this.dontUnloadThisScene = dontUnloadThisScene;

    }

    /// <summary>
    /// Pairs activeObjects with GetRootGameObjects by index, so the root order must match the order
    /// from the capture. Afterwards it marks the level as played, which SceneChanger.RestartScene
    /// requires.
    /// </summary>
    public void SetActiveOriginal()
    {
        GameObject[] objects = scene.GetRootGameObjects();
        for (int i = 0; i < activeObjects.Count; i++)
        {
            objects[i].SetActive(activeObjects[i]);
        }
        isWasPlayed = true;
    }

    public void SetActive(bool value)
    {
        GameObject[] objects = scene.GetRootGameObjects();
        foreach (GameObject g in objects)
        {
            g.SetActive(value);
        }
    }

    /// <summary>
    /// With findInChilds set and a name given, Transform.Find searches below each root. With
    /// findInChilds set and no name, GetComponentInChildren searches instead. The result is default
    /// when nothing matches.
    /// </summary>
    public T GetComponent<T>(string nameGameObject = "", bool findInChilds = false)
    {
        T t = default(T);

        Transform transformTemp = null;

        GameObject[] objects = scene.GetRootGameObjects();
        foreach (GameObject g in objects)
        {
            // A root's own T counts only when the root matches the name. With findInChilds, the
            // named child is looked up below every root.
            if (nameGameObject == "" || g.name == nameGameObject || findInChilds)
            {
                t = nameGameObject == "" || g.name == nameGameObject ? g.GetComponent<T>() : default(T);
                if (t != null)
                    return t;

                if(findInChilds && nameGameObject != "")
                {
                    transformTemp = g.transform.Find(nameGameObject);

                    if (transformTemp != null)
                    {
                        t = transformTemp.GetComponent<T>();
                        // A child that is found ends the search, even when it holds no T.
                        return t;
                    }
                }
                if(findInChilds && nameGameObject == "")
                {
                    t = g.GetComponentInChildren<T>();
                    if (t != null)
                    {
                        return t;
                    }
                }
            }
        }

        return t;
    }

    /// <summary>
    /// Get is called without a caller, so it only finds a SceneChanger scene that is already
    /// loaded. It never starts loading one.
    /// </summary>
    public void Load()
    {
        SceneChanger.Get().Load(this);
    }

    void changeIfLoadedLevel_()
    {
        bool activeLevel = SceneManager.GetActiveScene().name == name;
    }
}

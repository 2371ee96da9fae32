/*
 * On start, starts loading the SceneChanger scene if it is absent. When that load begins, records
 * this object's section as the current one.
 */
using UnityEngine;


public class LoadFirstScene : MonoBehaviour
{
    public TypeLevelSection section = TypeLevelSection.Game;
    void Start()
    {
        if(SceneChanger.LoadMe(this))
        {
            SceneChanger.currentLevelSection = section;
        }
    }

}

/*
 * In Awake, destroys each non-null GameObject listed in destroyObjects unless deleteEnabled is
 * false.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelController : MonoBehaviour
{
    public List<GameObject> destroyObjects;
    public bool deleteEnabled = true;

    // Use this for initialization
    void Awake()
    {
        if (deleteEnabled == true)
        {
            foreach (GameObject obj in destroyObjects)
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
        }
    }
}

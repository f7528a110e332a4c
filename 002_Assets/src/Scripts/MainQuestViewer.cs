/*
 * Instantiates the assigned quest prefab as a child of this object at start.
 */
using UnityEngine;

public class MainQuestViewer : MonoBehaviour
{
    public string mainQuestPath;
    public GameObject mainQuestPrefab;

    void Start()
    {
        GameObject body         = Instantiate( mainQuestPrefab ) as GameObject;
        body.transform.parent   = transform;
    }
}

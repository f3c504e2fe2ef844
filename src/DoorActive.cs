using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a zone root and shows the zone's closed doors whenever the zone is shown. Open doors
/// stay hidden.
/// </summary>
public class DoorActive : MonoBehaviour
{
    public List<GameObject> doors = new List<GameObject>();

    /// <summary>
    /// The list is filled after AddComponent has already run OnEnable, so zones that stay open
    /// from the start show their doors here.
    /// </summary>
    void Start()
    {
        ShowDoors();
    }

    void OnEnable()
    {
        ShowDoors();
    }

    void ShowDoors()
    {
        for (int i = 0; i < doors.Count; i++)
        {
            if (!doors[i].GetComponent<Door>().doorOpen)
            {
                doors[i].SetActive(true);
            }
        }
    }
}

/*
 * Holds one room's door, enemies, spawn-point parent, objects and score prefab for other scripts
 * to read; when Deactive is true, the objects are hidden at start.
 */
using UnityEngine;

public class Room : MonoBehaviour {

    public GameObject Door;
    public GameObject Enemys;
    public Transform Spawn_Levels_Up;
    public GameObject Objects;
    public bool Deactive;
    public GameObject _prefabUpScore;


    // Use this for initialization
    void Start () {
        if(Deactive == true)
        {
            Objects.SetActive(false);
        }
	}
	
}

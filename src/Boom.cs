using UnityEngine;
using DalleDex;

/// <summary>
/// The bomb. Game holds UI_RUN; Spawn_Boom sets it on the prefab before each copy. Wave on the same
/// prefab grows the blast and removes it.
/// </summary>
public class Boom : MonoBehaviour
{
    public GameObject Game;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Game.GetComponent<UI_RUN>().Mina();
        }
    }
}

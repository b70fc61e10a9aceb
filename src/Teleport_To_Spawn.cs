/*
 * Moves any block or player entering this trigger to Point's position.
 */
using UnityEngine;

public class Teleport_To_Spawn : MonoBehaviour
{

    [SerializeField] public Transform Point;
  
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "block" || other.tag == "Player")
        {
            other.transform.position = Point.transform.position;
        }
    }

}

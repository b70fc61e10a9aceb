/*
 * Puts Player back at Target's position and rotation whenever a Player-tagged collider leaves this
 * trigger.
 */
using UnityEngine;

public class out_Level : MonoBehaviour {

    [SerializeField] Transform Target;
    [SerializeField] GameObject Player;
    private void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            Player.transform.position = Target.transform.position;
            Player.transform.rotation = Target.transform.rotation;
        }
    }

}

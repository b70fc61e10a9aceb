/*
 * When a thrown object marked as a box enters any trigger, calls its Box_Crash.Crash.
 */
using UnityEngine;

public class Object_kick : MonoBehaviour {

    [SerializeField] public bool Object_Kick;
    [SerializeField] public bool Box;


    void OnTriggerEnter(Collider other)
    {
        if (Object_Kick == true && Box == true)
        {
            GetComponent<Box_Crash>().Crash();
        }
    }

}

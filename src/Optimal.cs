/*
 * Trigger between two rooms that hands the player from Room to Room_Next. Start reads the next
 * room's door and enemies and the current room's objects and enemies from their Room components.
 * When the player enters, Level plays the door's C_D animation with a spawned sound (only if that
 * Animation is enabled), activates the next enemies, and half a second later destroys the old
 * room's objects and enemies and this trigger.
 */
using System.Collections;
using UnityEngine;

public class Optimal : MonoBehaviour {

    [SerializeField] GameObject Door;
    [SerializeField] GameObject Objects;

    [SerializeField] GameObject Enemy_Last;
    [SerializeField] GameObject Enemy_Next;

    [SerializeField] string Name_Ach;

    [SerializeField] GameObject Room;
    [SerializeField] GameObject Room_Next;

    [SerializeField] GameObject Sound;

    void Start()
    {
        Door = Room_Next.GetComponent<Room>().Door;
        Enemy_Next = Room_Next.GetComponent<Room>().Enemys;


        Objects = Room.GetComponent<Room>().Objects;
        Enemy_Last = Room.GetComponent<Room>().Enemys;
    }

     void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            StartCoroutine(Level());
        }
      
    }

    protected IEnumerator Level()
    {

       if(Door.GetComponent<Animation>().enabled == true)
        {
            Door.GetComponent<Animation>().Play("C_D");
            Instantiate(Sound, transform.position, transform.rotation);
        }

        Enemy_Next.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        Destroy(Objects);
        Destroy(Enemy_Last); 
        Destroy(this.gameObject); 
    }

}

/*
 * While Active is true, spawns Prefab at this transform after a random delay between first_Num and
 * last_Num seconds (0.25 to 2 by default). Game is written onto the prefab's Boom component before
 * each Instantiate so every copy starts with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DalleDex;
public class Spawn_Boom : MonoBehaviour {

    [SerializeField] GameObject Game;

    [SerializeField] GameObject Prefab;
    [SerializeField] float first_Num = 0.25f;
    [SerializeField] float last_Num = 2f;
    [SerializeField] bool Active = true;

    void Start () {


        StartCoroutine(Spawn());
	}

    protected IEnumerator Spawn()
    {
        while(Active == true)
        {
            float Delay = Random.Range(first_Num, last_Num);

            yield return new WaitForSeconds(Delay);

            Prefab.GetComponent<Boom>().Game = Game;
            Instantiate(Prefab, transform.position, transform.rotation);
        }
    }

}

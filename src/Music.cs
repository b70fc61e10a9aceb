/*
 * Plays the Musics clips in order, forever: a coroutine checks the AudioSource every two seconds
 * and, once it has stopped, advances Music_Play_Now (starting at -1, so the first clip is index
 * 0), wraps to 0 after the last clip and plays it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Music : MonoBehaviour {

    //Last
     [SerializeField] AudioClip[] Musics;
     [SerializeField] private int Music_All;
     bool Active = true;

    //now
    [SerializeField] int Music_Play_Now = -1;

    void Start()
    {
        Music_All = Musics.Length;
        
           StartCoroutine( Play());
        
    }

    protected IEnumerator Play()
    {
        while (Active == true)
        {

            if (GetComponent<AudioSource>().isPlaying == false)
            {
             
                Music_Play_Now++;
                if (Music_Play_Now > Music_All - 1)
                {
                    Music_Play_Now = 0;
                }
                GetComponent<AudioSource>().clip = Musics[Music_Play_Now];
                GetComponent<AudioSource>().Play();
            }
         
                // Because stopping is only checked on this two-second poll, up to two seconds of
                // silence can fall between tracks.
                yield return new WaitForSeconds(2);
        }

    }
}

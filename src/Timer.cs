/*
 * Runs the level countdown and the end screens. The Time coroutine ticks once a second, borrowing
 * a minute when seconds go below zero, colours the text in the last ten seconds and calls Kill at
 * 00:00. Seconds_Plus adds 15 seconds. OVER freezes play behind the game-over UI and shows score
 * and level from Spawn_LeveL_UP; Complite does the same with the UI object; ReSpawn refills health
 * and returns the player to the current level's spawn point. Spawn_LeveL_UP and UI_RUN are
 * expected on this same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DalleDex;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public class Timer : MonoBehaviour {

    [SerializeField] GameObject UI;
    [SerializeField] GameObject UI_Game_Over;
    [SerializeField] GameObject UI_Text;
    [SerializeField] GameObject UI_FPS;
    [SerializeField] int Minutes;
    [SerializeField] int Seconds;
    [SerializeField] GameObject Player;
    [SerializeField] GameObject Camera;
    [SerializeField] bool Active = true;

    [SerializeField] GameObject UI_Text_Score;
    [SerializeField] GameObject UI_Text_LeveL;

   
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Time());
    }

    IEnumerator Time()
    {
        while (Active == true)
        {
            // D2 pads to two digits, so 1 minute 5 seconds shows as 01:05.
            UI_Text.GetComponent<Text>().text = string.Format("{0:D2}", Minutes) + ":" + string.Format("{0:D2}", Seconds);

            yield return new WaitForSeconds(1);
            // Checked again after the wait because OVER or Complite may have stopped the timer
            // during that second.
            if (Active == false)
            {
                yield break;
            }

            Seconds--;
            // Example: 02:00 ticks to 01:59; at zero minutes nothing is borrowed.
            if (Seconds < 0 && Minutes != 0)
            {
                Minutes--;
                Seconds = 59;
            }

            // Kill runs OVER up to its first yield at once, so on return Active is false, the
            // display reads 00:01 and the loop ends after this pass.
            if (Minutes == 0 && Seconds == 0)
            {
                Kill();
            }

            // Red at 10 seconds or less and white above, but only at zero minutes; so 00:08 plus
            // 15 seconds turns white again on the next tick.
            if(Minutes == 0 && Seconds < 11)
            {
                UI_Text.GetComponent<Text>().color = Color.red;
            }

            if (Minutes == 0 && Seconds > 10)
            {
                UI_Text.GetComponent<Text>().color = Color.white;
            }

            UI_Text.GetComponent<Text>().text = string.Format("{0:D2}", Minutes) + ":" + string.Format("{0:D2}", Seconds);
        }
        
    }

    public void Seconds_Plus()
    {
        // This carries into minutes, for example 1:50 gives 65 seconds, then 5, so 2:05.
        Seconds = Seconds + 15;
        if (Seconds > 59)
        {
            Minutes++;
            Seconds = Seconds - 60;
        }
        // Redrawn at once instead of waiting for the next tick.
        UI_Text.GetComponent<Text>().text = string.Format("{0:D2}", Minutes) + ":" + string.Format("{0:D2}", Seconds);
    }

    public void OVERS()
    {
        StartCoroutine(ReSpawn());
    }

    public void Kill()
    {
        StartCoroutine(OVER());
    }

    protected IEnumerator OVER()
    {
        UI_FPS.SetActive(false);
        Active = false;
        Minutes = 0;
        Seconds = 1;

        Camera.GetComponent<Animation>().Play("END");
        UI_Text.GetComponent<Text>().text = string.Format("{0:D2}", Minutes) + ":" + string.Format("{0:D2}", Seconds);
        // Disabling this component does not stop its running coroutines; the Time loop is ended
        // through Active instead.
        GetComponent<Timer>().enabled = false;
        GetComponent<Spawn_LeveL_UP>().enabled = false;
        UI_Game_Over.SetActive(true);

        yield return new WaitForSeconds(0.01f);
        Player.GetComponent<FirstPersonController>().enabled = false;
        Player.GetComponent<CharacterController>().enabled = false;
        GetComponent<UI_RUN>().enabled = false;


        // Score is the last value Spawn read from UI_RUN, and level is the LeveL_int counter.
        UI_Text_Score.GetComponent<Text>().text = "Score: " + GetComponent<Spawn_LeveL_UP>().LeveL;
        UI_Text_LeveL.GetComponent<Text>().text = "LeveL: " + GetComponent<Spawn_LeveL_UP>().LeveL_int;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        
    }

    protected IEnumerator ReSpawn()
    {
        Camera.GetComponent<Animation>().Play("END");
        yield return new WaitForSeconds(0.8f);
        GetComponent<UI_RUN>().HPP();
        // LeveL_int starts at 1, so level 1 uses Spawn_Points[0]; a start at Room_Num 2 gives
        // LeveL_int 3 and Spawn_Points[2], the point Start used.
        Player.transform.position = GetComponent<Spawn_LeveL_UP>().Spawn_Points[(GetComponent<Spawn_LeveL_UP>().LeveL_int)-1].transform.position;
        Player.transform.rotation = GetComponent<Spawn_LeveL_UP>().Spawn_Points[(GetComponent<Spawn_LeveL_UP>().LeveL_int)-1].transform.rotation;
        Camera.GetComponent<Animation>().Play("ST");
    }

    public void Game_Complite()
    {
        StartCoroutine(Complite());
    }

    protected IEnumerator Complite()
    {
        UI_FPS.SetActive(false);
        Active = false;
        Camera.GetComponent<Animation>().Play("END");
        GetComponent<Timer>().enabled = false;
        GetComponent<Spawn_LeveL_UP>().enabled = false;
        UI.SetActive(true);

        yield return new WaitForSeconds(0.01f);
        Player.GetComponent<FirstPersonController>().enabled = false;
        Player.GetComponent<CharacterController>().enabled = false;
        GetComponent<UI_RUN>().enabled = false;

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        Minutes = 69;
        Seconds = 69;
        UI_Text.GetComponent<Text>().text = string.Format("{0:D2}", Minutes) + ":" + string.Format("{0:D2}", Seconds);
    }

}

/*
 * Drives room progression and the pause and restart menu. Spawn reads the score from UI_RUN; when
 * it equals Level_Need, it opens the next room's door, switches the spawn points and prefab to
 * that room, saves the furthest room in PlayerPrefs and raises the threshold by Level_Start. Every
 * call then places one Prefab copy at a random point in Points, never the same as the last one.
 * Find_Points rebuilds Points from Main_Points' children and replaces the preview under
 * _spawnCenterFor3DUI. Room_01 to Room_10 set Room_Num, which Start uses to begin further ahead.
 */
using UnityEngine;
using DalleDex;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.SceneManagement;


public class Spawn_LeveL_UP : MonoBehaviour {

    [SerializeField] GameObject _spawnCenterFor3DUI;

    [SerializeField] GameObject UI;

    [SerializeField] GameObject UI_Level;
    
    [SerializeField] Transform Main_Points;
    [SerializeField] Transform[] Points;
    [SerializeField] GameObject Prefab;
    [SerializeField] int Last_Spawn_Point;

    [SerializeField] int Level_Start = 15;
    public int Level_Need = 15;
    public int LeveL = 0;
    public int LeveL_int = 1;

// Переход ==========================================================
    [SerializeField] int LEVEL_PLAY;
    [SerializeField] GameObject[] Rooms;
    public GameObject[] Spawn_Points;
    [SerializeField] GameObject Player;
    public int Room_Num;

    //   PauseButton
    [SerializeField] GameObject _uiPause;

    private void Update()
    {
        // Escape pauses: player control off, cursor freed, pause UI shown and time frozen;
        // _pauseOff reverses all but the cursor.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
                Player.GetComponent<FirstPersonController>().enabled = false;
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                _uiPause.SetActive(true);
                Time.timeScale = 0f;

        }
    }

    void Start()
    {
        // Example: Room_Num 2 shows LeveL 3, takes spawn points and prefab from Rooms[1],
        // activates its objects and enemies, disables its door animation and puts the player at
        // Spawn_Points[2].
        if (Room_Num != 0)
        {
            LeveL_int = Room_Num+1;
            UI_Level.GetComponent<Text>().text = "LeveL " + LeveL_int;
            Main_Points = Rooms[Room_Num - 1].GetComponent<Room>().Spawn_Levels_Up;
            Rooms[Room_Num - 1].GetComponent<Room>().Objects.SetActive(true);
            Rooms[Room_Num - 1].GetComponent<Room>().Enemys.SetActive(true);
            Rooms[Room_Num - 1].GetComponent<Room>().Door.GetComponent<Animation>().enabled = false;
            Prefab = Rooms[Room_Num - 1].GetComponent<Room>()._prefabUpScore;
            Player.transform.position = Spawn_Points[Room_Num].transform.position;

        }
        // Find_Points has to run first, because Spawn picks from Points and Find_Points also needs
        // Prefab already set.
        Find_Points();
        Spawn();
    }



    public void Spawn()
    {
        LeveL = UI.GetComponent<UI_RUN>().LeveL_Now;

        // Progress happens only when the score equals Level_Need at this call; with Level_Start 15
        // the thresholds run 15, 30, 45.
        if(LeveL == Level_Need)
        {          
            GetComponent<AudioSource>().Play();
            
            LeveL_int++;

            UI_Level.GetComponent<Text>().text = "LeveL "+ LeveL_int;

            // Rooms[Room_Num] is the room being entered: it is set up and its door opened before
            // Room_Num moves on to count it.
            Rooms[Room_Num].GetComponent<Room>().Objects.SetActive(true);
            Prefab = Rooms[Room_Num].GetComponent<Room>()._prefabUpScore;
            
            Main_Points = Rooms[Room_Num].GetComponent<Room>().Spawn_Levels_Up;
            Find_Points();
            
            Rooms[Room_Num].GetComponent<Room>().Door.GetComponent<Animation>().Play("O_D");                          
            Room_Num++;

            // GetInt returns 0 for a missing key, so the first progress is saved; after that only
            // a higher room overwrites it.
            int Saved_Room = PlayerPrefs.GetInt("_Player_Stop_LeveL");
            if (Room_Num > Saved_Room)
            {
                PlayerPrefs.SetInt("_Player_Stop_LeveL", Room_Num);
                PlayerPrefs.Save();
            }
            Level_Need = Level_Need + Level_Start;
        }

        // Rolling the same point as last time calls Spawn again to re-roll; the level check does
        // not fire twice because Level_Need has already been raised.
        int Random_Number = UnityEngine.Random.Range(0, Points.Length); 
        if (Random_Number == Last_Spawn_Point)
        {
            Spawn();
        }
        else
        {                 
          // UI is written onto the prefab before Instantiate so the new copy's Trigger_LeveL_UP
          // starts with it.
          Prefab.GetComponent<Trigger_LeveL_UP>().UI = UI;
          Instantiate(Prefab, Points[Random_Number].transform.position, Points[Random_Number].transform.rotation);         
          Last_Spawn_Point = Random_Number;
        }

    }   

    public void Find_Points()
    {
        // Expects _spawnCenterFor3DUI to have a child; the first one is destroyed and a fresh copy
        // of the current Prefab is parented in its place.
        Transform _oldUIGO = _spawnCenterFor3DUI.transform.GetChild(0);
        Destroy(_oldUIGO.gameObject);

        int Num = 0;
        int CountPoint = Main_Points.childCount;
    
        Points = new Transform[CountPoint];

       GameObject _newUIGO = Instantiate(Prefab, _spawnCenterFor3DUI.transform.position, _spawnCenterFor3DUI.transform.rotation);
        _newUIGO.transform.SetParent(_spawnCenterFor3DUI.transform);

        while (Num != CountPoint)
        {
            Points[Num] = Main_Points.GetChild(Num);
            Num++;
        }
    }

    public void _pauseOff()
    {
        Time.timeScale = 1f;
        _uiPause.SetActive(false);
        Player.GetComponent<FirstPersonController>().enabled = true;
    }

    /// <summary>
    /// Time.timeScale is static and survives a scene load, so it is reset before reloading or a
    /// restart from pause would stay frozen.
    /// </summary>
    public void Restart()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(LEVEL_PLAY);
    }

    // ROOM SELECT

    public void Room_01()
    {
        // These buttons set a zero-based Room_Num, which Start only reads if they are used before
        // it runs.
        Room_Num = 0;       
    }

    public void Room_02()
    {
        Room_Num = 1;       
    }

    public void Room_03()
    {
        Room_Num = 2;
    }

    public void Room_04()
    {
        Room_Num = 3;
    }

    public void Room_05()
    {
        Room_Num = 4;
    }

    public void Room_06()
    {
        Room_Num = 5;
    }

    public void Room_07()
    {
        Room_Num = 6;
    }

    public void Room_08()
    {
        Room_Num = 7;
    }

    public void Room_09()
    {
        Room_Num = 8;
    }

    public void Room_10()
    {
        Room_Num = 9;
    }
}

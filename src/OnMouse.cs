/*
 * Menu button helper: frees and shows the cursor on start, plays the OnButton clip when the
 * pointer enters, plays the Click clip when Clicking is called, and quits the application from
 * ApliccationExit.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class OnMouse : MonoBehaviour, IPointerEnterHandler {

    public AudioClip OnButton;
    public AudioClip Click;

    // При первом запуске мышка активна
    void Start()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }


    //проигрывание аудио при наведении на кнопку
    public void OnPointerEnter(PointerEventData ped)
    {
        // Hover and click share one AudioSource, so a new sound cuts off whichever clip is still
        // playing.
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().clip = OnButton;
        GetComponent<AudioSource>().Play();
    }

    //В каждый проигрываемы щелчок добавить
    public void Clicking()
    {
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().clip = Click;
        GetComponent<AudioSource>().Play();
    }

    public void ApliccationExit()
    {
        Application.Quit();
    }
}

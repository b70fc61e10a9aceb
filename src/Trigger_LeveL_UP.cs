using UnityEngine;
using DalleDex;

/// <summary>
/// The score pickup. UI holds UI_RUN; Spawn_LeveL_UP sets it on the prefab before each copy.
/// </summary>
public class Trigger_LeveL_UP : MonoBehaviour
{
    public GameObject UI;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            UI.GetComponent<UI_RUN>().UpLeveL();
            Destroy(gameObject);
        }
    }
}

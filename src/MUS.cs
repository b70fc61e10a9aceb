using UnityEngine;

public class MUS : MonoBehaviour {

    public GameObject I;

    void Start()
    {
        I.SetActive(false);

        I.SetActive(true);
    }

}

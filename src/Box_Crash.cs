/*
 * Destroys the object it sits on when Crash is called.
 */
using UnityEngine;

public class Box_Crash : MonoBehaviour
{
    public void Crash()
    {
        Destroy(gameObject);
    }
}

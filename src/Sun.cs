/*
 * Every frame, turns this object by i degrees around z, not scaled by time. Above min degrees it
 * speeds to 0.2 per frame with a black skybox; above max it slows to 0.01 with a grey skybox of
 * U/255 per channel. Both checks can pass in one frame, and the second wins.
 */
using UnityEngine;

public class Sun : MonoBehaviour {

    //получение и затухание световых тернеров
    [SerializeField] public float Rot;
    [SerializeField] public float i = 0.01f;
    [SerializeField] public float min = 145;
    [SerializeField] public float max = 310;
    [SerializeField] public int U = 131;

    
    void Update()
    {
        
            transform.Rotate(0, 0, i);
            Rot = transform.localEulerAngles.z;
        if (Rot > min)
        {       
            i = 0.2f;
            RenderSettings.skybox.color = new Color(0, 0, 0);
        }

          if (Rot > max)
            {
            i = 0.01f;
            RenderSettings.skybox.color = new Color(U / 255f, U / 255f, U / 255f);
         }
    }
}

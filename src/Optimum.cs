/*
 * Each physics step casts a ray from the mouse through Scamera and, by tag and distance of the
 * hit, turns obscurance off with a 0.1 occlusion radius or on with 0.4; when the ray hits nothing
 * the settings stay as they were.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class Optimum : MonoBehaviour {

    public RaycastHit hit;
    public Ray ray;
    public Camera Scamera;
 

	void FixedUpdate () {
        ray = Scamera.ScreenPointToRay(Input.mousePosition);
        // Example: a Wall hit at 2 units fails all three clauses and enables the effect, while a
        // block hit at 2 units passes the third clause (not Wall, within 3.5) and disables it.
        if (Physics.Raycast(ray, out hit))         
            if (hit.transform.tag != "block" && hit.distance <= 1f || hit.transform.tag != "Trig" && hit.distance <= 1f || hit.transform.tag != "Wall" && hit.distance <= 3.5f)
            {
                Scamera.GetComponent<ScreenSpaceAmbientObscurance>().enabled = false;
                Scamera.GetComponent<ScreenSpaceAmbientOcclusion>().m_Radius = 0.1f;
            }
            else
            {
                Scamera.GetComponent<ScreenSpaceAmbientObscurance>().enabled = true;
                Scamera.GetComponent<ScreenSpaceAmbientOcclusion>().m_Radius = 0.4f;
            }
        }



}

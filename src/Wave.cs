/*
 * Grows this object as an expanding wave, then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wave : MonoBehaviour
{
    [SerializeField]  float IS = 15;
    [SerializeField]  float J = 0.05f;
    void Start()
    {
        StartCoroutine(Expand());
    }
    IEnumerator Expand()
    {
        float size = 0;
        while (size < IS)
        {
            // Doubling from 0.05 gives 0.1, 0.2, and so on up to 25.6, so there are nine steps
            // before the size passes IS.
            J = J + J;
            size = J;
            transform.localScale = new Vector3(J, J, J);
            yield return new WaitForSeconds(0.015f);
        }
        Destroy(gameObject);
    }
}

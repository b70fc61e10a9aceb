/*
 * Lets the player grab a block-tagged object within 3 units of a mouse ray, float it to a hold
 * point, then release or throw it. Pressing E runs Give_Object, which either arms a pickup by
 * setting Lock and storing the mouse ray, or lets go of whatever is armed or held. Update re-casts
 * that stored ray until it captures a block, then eases the object's position and rotation toward
 * Point_Object_Move each frame while Object_On_Point stays true. Right mouse runs Drop_Object, a
 * harder throw that also flags the object for Object_kick. Text_Up and Text_Drop are the pick-up
 * and drop prompts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Move_Object : MonoBehaviour {

    //Стартовый набор
    [SerializeField] public bool Lock;
    [SerializeField] public Camera Сamera;
    [SerializeField] public Transform Point_Object_Move;
    [SerializeField] public bool Object_On_Point;
    [SerializeField] public Transform Hit_Object;
    [SerializeField] public RaycastHit hit;
    [SerializeField] public Ray ray;
    [SerializeField] public RaycastHit hitt;
    [SerializeField] public Ray rayt;

    [SerializeField] private float yVelocity;
    [SerializeField] private float xVelocity;
    [SerializeField] private float zVelocity;

    [SerializeField] private float ryVelocity;
    [SerializeField] private float rxVelocity;
    [SerializeField] private float rzVelocity;
    [SerializeField] private float rwVelocity;

    [SerializeField] public float smoothTime = 0.3F;
    [SerializeField] public float smoothTimeR = 1f;

    [SerializeField] public GameObject Text_Up;
    [SerializeField] public GameObject Text_Drop;

    void Start()
    {
        // The listener stays off for the first second and Mute_Sounds turns it back on, so scene
        // sounds in that second are not heard.
        GetComponent<AudioListener>().enabled = false;
        StartCoroutine(Mute_Sounds());
    }

    IEnumerator Mute_Sounds()
    {
        yield return new WaitForSeconds(1);
        GetComponent<AudioListener>().enabled = true;
    }

    void Update()
    {
        //Дублирование перетягивания
        if (Input.GetKeyDown(KeyCode.E))
        {
           Give_Object();
        }

        //Дублирование сброса
        if (Input.GetKeyDown(KeyCode.Mouse1))
        {
            Drop_Object();
        }

        //Проверка на табличку
        rayt = Сamera.ScreenPointToRay(Input.mousePosition);
        // Text_Up shows only when the live mouse ray hits a block within 3 units and nothing is
        // held; if the ray hits nothing at all, the prompt keeps its previous state.
        if (Physics.Raycast(rayt, out hitt))       
            if (hitt.transform.tag == "block" && hitt.distance <= 3f && Object_On_Point == false)
                Text_Up.SetActive(true);
            else Text_Up.SetActive(false);

        //Загрузия obejct

        if (Lock == true && Object_On_Point == false)
           if (Physics.Raycast(ray, out hit))
                if (hit.transform.tag == "block" && hit.distance <= 3f)
                    {
                        // The ray stored by Give_Object is cast again every frame while Lock is
                        // set; a block within 3 units is captured, with gravity off so the
                        // smoothing below can carry it.
                        if (Object_On_Point == false)
                        {
                            Hit_Object = hit.transform;
                            Object_On_Point = true;
                            Hit_Object.GetComponent<Rigidbody>().useGravity = false;
                            Hit_Object.GetComponent<Rigidbody>().isKinematic = false;
                        }
                    }
                    else
                    {
                        // A hit on anything else, or on a block farther than 3 units, cancels the
                        // attempt; if the stored ray hits nothing, Lock stays set and the same ray
                        // is tried next frame.
                        Lock = false;
                        Hit_Object = null;
                        Text_Up.SetActive(false);
                        Text_Drop.SetActive(false);
                    }
                            
   
        //замаривание object в пространстве
        if (Object_On_Point == true)
        {
            // Each axis has its own velocity field that SmoothDamp carries between frames; with
            // smoothTime 0.3 the object reaches the hold point in roughly 0.3 seconds.
            float X  = Mathf.SmoothDamp(Hit_Object.transform.position.x, Point_Object_Move.position.x, ref xVelocity, smoothTime);
            float Y  = Mathf.SmoothDamp(Hit_Object.transform.position.y, Point_Object_Move.position.y, ref yVelocity, smoothTime);
            float Z  = Mathf.SmoothDamp(Hit_Object.transform.position.z, Point_Object_Move.position.z, ref zVelocity, smoothTime);

            // Rotation is eased one quaternion component at a time, so the result is no longer
            // unit length and is normalized when applied below.
            float RX  = Mathf.SmoothDamp(Hit_Object.transform.rotation.x, Point_Object_Move.rotation.x, ref rxVelocity, smoothTimeR);
            float RY  = Mathf.SmoothDamp(Hit_Object.transform.rotation.y, Point_Object_Move.rotation.y, ref ryVelocity, smoothTimeR);
            float RZ  = Mathf.SmoothDamp(Hit_Object.transform.rotation.z, Point_Object_Move.rotation.z, ref rzVelocity, smoothTimeR);
            float RW  = Mathf.SmoothDamp(Hit_Object.transform.rotation.w, Point_Object_Move.rotation.w, ref rwVelocity, smoothTimeR);

            Hit_Object.GetComponent<Rigidbody>().transform.position = new Vector3(X, Y, Z);
            Hit_Object.GetComponent<Rigidbody>().transform.rotation = new Quaternion(RX, RY, RZ, RW).normalized;

            Text_Up.SetActive(false);
            Text_Drop.SetActive(true);
        }


    }

    //Получение object
    void Give_Object()
    {
        // When nothing is armed or held, this only arms a pickup; any other state releases: Lock
        // and Object_On_Point clear and gravity returns.
        if (Lock != true && Object_On_Point != true)
        {
            Lock = true;
            ray = Сamera.ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            Lock = false;
            Object_On_Point = false;
            // A pickup that was armed but never captured leaves Hit_Object null, so pressing E
            // again just cancels it without pushing anything.
            if (Hit_Object != null)
            {
                Hit_Object.GetComponent<Rigidbody>().useGravity = true;
                Hit_Object.GetComponent<Rigidbody>().isKinematic = false;
                Hit_Object.GetComponent<Rigidbody>().AddForce(transform.forward * 2000);
            }
            Hit_Object = null;
            Text_Up.SetActive(false);
            Text_Drop.SetActive(false);
        }
        
        
    }

    void Drop_Object()
    {
        // Only acts while an object is held; the throw force is 20000 along this object's forward,
        // ten times the E release, and the object is expected to carry an Object_kick component.
        if (Lock == true && Object_On_Point == true)
        {
            Lock = false;
            Object_On_Point = false;
            Hit_Object.GetComponent<Rigidbody>().isKinematic = false;
            Hit_Object.GetComponent<Rigidbody>().useGravity = true;
            Hit_Object.GetComponent<Rigidbody>().AddForce(transform.forward * 20000);
            Hit_Object.GetComponent<Object_kick>().Object_Kick = true;
            Hit_Object = null;
            Text_Up.SetActive(false);
            Text_Drop.SetActive(false);
        }

    }




}

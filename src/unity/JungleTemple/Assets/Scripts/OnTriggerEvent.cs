/*
 * Makes its own body a kinematic, gravity-free trigger. When a collider on a settler layer enters
 * or exits, as chosen by eventType, it sets the linked object active or inactive according to
 * activateObject.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class OnTriggerEvent : MonoBehaviour {

    public TriggerEvent eventType;

    public GameObject gameobject;
    public bool activateObject;

    void Awake()
    {
        Rigidbody rBody = GetComponent<Rigidbody>();
        rBody.isKinematic = true;
        rBody.useGravity = false;

        Collider collider = GetComponent<Collider>();
        if(collider != null)
        {
            collider.isTrigger = true;
        }
    }


    void OnTriggerEnter(Collider other)
    {
        if (eventType == TriggerEvent.Enter)
        {
            // Shifting 1 by the layer index gives that layer's bit; e.g. layer 9 gives 512, which
            // passes only if bit 9 is set in Mask_settler.
            if ((1 << other.gameObject.layer & SelectionController.Mask_settler) != 0)
            {
                gameobject.SetActive(activateObject);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {

        if (eventType == TriggerEvent.Exit)
        {
            if ((1 << other.gameObject.layer & SelectionController.Mask_settler) != 0)
            {
                gameobject.SetActive(activateObject);
            }
        }
    }

}

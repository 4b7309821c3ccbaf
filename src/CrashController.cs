/*
 * On a collision faster than sparksTheshold that reports at least one contact, a hit on a layer 11
 * object plays the small crash sound. When a sparks emitter is assigned, it is also moved to the
 * first contact point and fired. Awake must run first, since it fetches the sound and vehicle
 * components from this same object.
 */
using System;
using UnityEngine;


public class CrashController : MonoBehaviour
{
    [Serializable]
    public class part
    {
        public GameObject normal;
        public GameObject detached;
    }

    private soundController sound;
    public vehicleControllerScript car;
    
    public GameObject carColliders;
    
    public part[] breakables;

    public Detonator explosionEmitter;
    public Detonator sparksEmitter;

    public float sparksTheshold;

    private bool sparks = true;

    public float sparksDelay;

    public float bigCrashThreshold;

    private void Awake()
    {
        sound = transform.GetComponent<soundController>();
        car = transform.GetComponent<vehicleControllerScript>();
    }

    private void OnCollisionEnter( Collision hit )
    {
        int layer = hit.gameObject.layer;
        float magnitude = hit.relativeVelocity.magnitude;

        // Checking the contact count first guards the contacts[0] read below.
        if( magnitude > sparksTheshold && sparks && hit.contacts.Length > 0 )
        {

            if(layer == 11)     // Layer 11 = Barrier
            {
                sound.smallCrash();
                if( sparksEmitter )
                {
                    sparksEmitter.transform.position = hit.contacts[0].point;
                    sparksEmitter.Explode();
                }
            }

        }

    }
}

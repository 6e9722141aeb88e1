/*
 * Trigger volume for the beam. While an object tagged PickupItem overlaps it, that object's
 * PickupMechanic is flagged as beamed and gets a pull vector from the item toward the beam's
 * centre, refreshed on every stay callback. Leaving the volume clears the flag, and p keeps the
 * last item touched so PlayerController can release it.
 */
using UnityEngine;

public class BeamController : MonoBehaviour
{
    public PickupMechanic p;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if(collision.tag == "PickupItem"){
            Debug.Log("Colliding with pickup item");
            p = collision.GetComponent<PickupMechanic>();
            p.isBeaming = true;
            // The vector is not normalised, so an item twice as far from the centre is pulled
            // about twice as hard by PickupMechanic.
            p.rayDirection = this.transform.position-collision.transform.position;
        }
    }

    private void OnTriggerStay2D(Collider2D collision) {
        if(collision.tag == "PickupItem"){
            p = collision.GetComponent<PickupMechanic>();
            p.isBeaming = true;
            p.rayDirection = this.transform.position-collision.transform.position;
        }
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if(collision.tag == "PickupItem"){
            Debug.Log("Trigger Exit");
            p = collision.GetComponent<PickupMechanic>();
            p.isBeaming = false;
        }
    }
}

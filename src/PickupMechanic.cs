using UnityEngine;

/// <summary>
/// Physics state for a carryable item. While BeamController has set isBeaming, each frame pulls the
/// body along rayDirection, plays the beaming animation and freezes the item's EnemyMovement walk;
/// otherwise walking is allowed again. A falling item plays a random fall clip unless muted, and
/// reaching a Ground trigger stops the sound.
/// </summary>
public class PickupMechanic : MonoBehaviour {
    private Rigidbody2D rb;
    public bool isBeaming = false;
    public Vector3 rayDirection;
    public float pickupSpeed = 15f;
    private Animator anim;
    public bool isGrounded = true;
    private EnemyMovement movement;
    public bool isFalling;
    public bool hasSound = true;

    public AudioClip[] fallsounds;
    public AudioSource asource;

    // Start is called before the first frame update
    void Start() {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        movement = GetComponent<EnemyMovement>();
    }

    // Update is called once per frame
    void Update() {
        // Falling is recomputed first, so the sound check below uses this frame's velocity.
        CheckIfFalling();
        if (isBeaming) {
            
            Debug.DrawRay(transform.position, rayDirection,Color.red);
            Debug.Log("IS Beaming");
            anim.SetBool("isBeaming", true);
            // Because the force is scaled by frame time, the pull per second is about rayDirection
            // times pickupSpeed; an item 2 units off gets twice the pull of one 1 unit off.
            rb.AddForce(rayDirection * pickupSpeed * Time.deltaTime);
            movement.canMove = false;
        }else{
            movement.canMove =true;
             anim.SetBool("isBeaming", false);
            if(isFalling && hasSound){
                // A clip starts only when none is playing, so a long fall is not restarted every
                // frame.
                if (!asource.isPlaying){
                    asource.clip = fallsounds[Random.Range(0,fallsounds.Length)];
                    // The clip is still chosen when muted, but it is not played.
                    if(!GameManager.instance.isMuted)
                    asource.Play();
                }
            }
            if(isGrounded){
                isFalling = false;
                if(hasSound)
                asource.Stop();
            }

        }
    }

    public void CheckIfFalling(){
        // Only a downward speed beyond 0.1 units per second counts as falling, which ignores small
        // jitter.
        if(rb.velocity.y < -.1f){
            isFalling = true;
        }else{
            isFalling =false;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision) {
        if(collision.tag =="Ground")
            isGrounded = true;
        
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if(collision.tag =="Ground")
            isGrounded = false;
    }
}

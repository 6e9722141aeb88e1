using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Patrol for a walker that paces between two points maxDistanceTravled to either side of its
/// starting x. A self-restarting coroutine flips its facing every few seconds, and Update moves it
/// toward the end point on the facing side. When another script clears canMove, Update stops the
/// coroutine once; when canMove returns, it restarts the coroutine and resets rotation.
/// </summary>
public class EnemyMovement : MonoBehaviour {
    public float maxDistanceTravled = 5;
    public bool isFacingRight = true;
    public float speed = 5;
    public Vector3 initialPosition;
    public Vector3 maxLeft;
    public Vector3 maxRight;
    public bool canMove = true;
    public bool hasBeenStopped = false;
    // Start is called before the first frame update
    void Start() {
        initialPosition = transform.position;
        maxLeft = maxRight = this.transform.position;
        maxLeft.x -= maxDistanceTravled;
        maxRight.x += maxDistanceTravled;
        StartCoroutine(RandomizeMovement());
    }

    public IEnumerator RandomizeMovement(){
        // A paused walker keeps its facing.
        if (!GameManager.instance.isPaused)
            Flip();
        // With int arguments Random.Range excludes the maximum, so the wait is 1 to 4 whole
        // seconds.
        yield return new WaitForSeconds(Random.Range(1, 5));

        // Each pass starts a fresh coroutine instead of looping, so StopAllCoroutines in Update
        // ends the chain.
        StartCoroutine(RandomizeMovement());
    }

    private void Move() {
        if (isFacingRight) {
            // MoveTowards stops exactly at the end point, so the walker stands there until the
            // next flip.
            transform.position = Vector3.MoveTowards(transform.position, maxRight, speed * Time.deltaTime);
            
            Debug.DrawRay(transform.position, transform.position - maxRight,Color.red);
        } else {
            transform.position = Vector3.MoveTowards(transform.position, maxLeft, speed * Time.deltaTime);
            
            Debug.DrawRay(transform.position, transform.position - maxLeft,Color.red);
        }
    }

    private void Flip() {
        isFacingRight = !isFacingRight;
        // Negating the x scale mirrors the sprite to match the new facing.
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
    }

    // Update is called once per frame
    void Update() {
        if (GameManager.instance.isPaused) {
            return;
        }

        if (canMove) {
            if (hasBeenStopped) {
                hasBeenStopped = false;            
                StartCoroutine(RandomizeMovement());
                // Rotation picked up while canMove was false is cleared when walking resumes.
                this.transform.localRotation = Quaternion.identity;
            }
            Move();
        } else {
            if (hasBeenStopped){
            }else{
                  // The flag makes the stop branch run only once per stop, and tells the canMove
                  // branch to restart the coroutine later.
                  hasBeenStopped= true;
                StopAllCoroutines();
            }
              
        }
    }
    
}

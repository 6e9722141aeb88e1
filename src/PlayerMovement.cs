using UnityEngine;
using UnityEngine.Tilemaps;


/// <summary>
/// Moves the player's Rigidbody2D from input in one of two modes chosen from the PlayerPrefs key
/// dificult. Normal mode sets velocity directly and turns with Q or E, clamped to ±45 degrees. Hard
/// mode adds forces and tips the body with off-centre pushes. After each move the position is
/// clamped inside the PlayArea tilemap bounds, and while paused the body sleeps and input is
/// ignored.
/// </summary>
public class PlayerMovement : MonoBehaviour {
    public Rigidbody2D theRB;

    public float baseMovementSpeed = 5f;
    public float baseUpwordThrust = 0;
    public float movementModifier= 1;
    public float torqueSpeed = 5;

    public Tilemap playArea;

    private Vector3 bottomLeftLimit; //Bottom Left limit
    private Vector3 topRightLimit; //Top Right limit

    public bool dificultMode = false;
    // Start is called before the first frame update
    void Start() {
        playArea = GameObject.FindGameObjectWithTag("PlayArea").GetComponent<Tilemap>();
        setMapLimit(playArea.localBounds.min, playArea.localBounds.max);

        // Any value other than 1, including the default 0 for a missing key, selects normal mode.
        if(PlayerPrefs.GetInt("dificult") == 1){
            dificultMode = true;
        }else
        dificultMode = false;
    }

    public void setMapLimit(Vector3 bottomLeft, Vector3 topRight) {
        // The half-unit insets keep the player's centre off the edge: a bounds minimum of (-10,
        // -5) becomes a limit of (-9.5, -4.5).
        bottomLeftLimit = bottomLeft + new Vector3(0.5f, 0.5f, 0f);
        topRightLimit = topRight + new Vector3(-0.51f, -0.5f, 0f);
    }

    private void MovePlayer() {
        float yStore = Input.GetAxisRaw("Vertical") * baseUpwordThrust;

        float xStore = Input.GetAxis("Horizontal") * baseMovementSpeed;

        if(dificultMode){
            theRB.AddForce(Vector3.up * yStore);
            theRB.AddForce(new Vector3(xStore,0,0));
            if(Input.GetKey(KeyCode.Q)){
                // A downward push at a point up and left of centre turns the body
                // counter-clockwise; E uses the mirrored point to turn it clockwise.
                theRB.AddForceAtPosition(Vector3.down * torqueSpeed, transform.position + new Vector3(-1,1,0));
            }
            else if(Input.GetKey(KeyCode. E)){
                theRB.AddForceAtPosition(Vector3.down * torqueSpeed, transform.position + new Vector3(1,1,0));
            }
            return;
        }

        theRB.velocity = new Vector2(xStore, yStore);

        if(Input.GetKey(KeyCode.Q)){
            // Zeroing the angular velocity keeps physics spin from adding to the manual turn.
            theRB.angularVelocity = 0;
                // torqueSpeed is treated as radians per second: 5 gives about 286.5 degrees per
                // second.
                theRB.rotation += torqueSpeed * Time.deltaTime * Mathf.Rad2Deg;
        }
        else if(Input.GetKey(KeyCode. E)){
            theRB.angularVelocity = 0;
                theRB.rotation -= torqueSpeed * Time.deltaTime * Mathf.Rad2Deg;
        }

        // The clamp applies only in normal mode; hard mode returns before it and can tip freely.
        theRB.rotation = Mathf.Clamp(theRB.rotation,-45f, 45f);         
    }

    // Update is called once per frame
    void Update() {
        if (GameManager.instance.isPaused) {
            // Sleeping freezes the body so forces and gravity stop moving it while paused.
            theRB.Sleep();
            return;
        } else if (theRB.IsSleeping())
            theRB.WakeUp();

        // Clamping runs after the move, so the player never ends a frame outside the limits.
        MovePlayer();        
        //Position Limiter
        SaveBorders();
    }

    private void SaveBorders() {
        transform.position = new Vector3(
            Mathf.Clamp(transform.position.x, bottomLeftLimit.x, topRightLimit.x),
            Mathf.Clamp(transform.position.y, bottomLeftLimit.y, topRightLimit.y)
            , transform.position.z);
    }
}

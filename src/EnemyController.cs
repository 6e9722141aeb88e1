/*
 * Projectile aimed at the object tagged Player. Start records the direction to the player once,
 * and each frame pushes along that fixed direction plus a small upward force, so it does not home
 * in. Touching the player knocks it back, clears the player's beam flag and destroys the
 * projectile after 0.1 seconds; touching any other trigger destroys it at once.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public GameObject target;
    private Vector3 InitialtargetDir;
    public float speed = 15;
    public float impactForce = 15;
    private Rigidbody2D rb;
    // Start is called before the first frame update
    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player");
        InitialtargetDir = target.transform.position - transform.position;
        rb = GetComponent<Rigidbody2D>();
        
    }

    // Update is called once per frame
    void Update()
    {
        var step = speed * Time.deltaTime;
        // InitialtargetDir is not normalised, so a projectile launched from farther away is pushed
        // harder.
        rb.AddForce(InitialtargetDir * step);
        

        Vector3 targetDir = target.transform.position - transform.position;
        // newDir only feeds the debug ray below; no rotation is applied to the body.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
        Debug.DrawRay(transform.position, newDir,Color.red);

        rb.AddForce(Vector3.up * speed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if(collision.tag =="Player"){
            collision.GetComponent<Rigidbody2D>().AddRelativeForce(InitialtargetDir * impactForce);
            Debug.Log("Hit player");
            PlayerController.instance.isUsingBeam = false;
            Destroy(this.gameObject,0.1f);
        }else
        Destroy(this.gameObject);
    }
}

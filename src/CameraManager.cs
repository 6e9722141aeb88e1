using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Transform playerTarget;
    // Start is called before the first frame update
    void Start()
    {
        FindTarget();    
    }

    private void FindTarget(){
        playerTarget = GameObject.FindWithTag("Player").GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {

        // If the player object is gone, it is looked up again by tag before following.
        if(playerTarget == null)
            FindTarget();

        // Only x and y follow the player. The camera keeps its own z depth.
        transform.position = new Vector3(playerTarget.transform.position.x, playerTarget.transform.position.y, transform.position.z);
    }
}

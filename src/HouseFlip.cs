using UnityEngine;

/// <summary>
/// Drives the house animator between its opening and closing states. Either the player entering or
/// leaving its trigger or PlayerController calling OpenHouse or CloseHouse on Fire1 can switch it.
/// Each call sets the matching animator bool, clears the other, and copies the open state into
/// PlayerController.openedHouse so the next Fire1 press toggles the other way.
/// </summary>
public class HouseFlip : MonoBehaviour
{
    public static HouseFlip instance;
    public bool isOpening = false;
    public bool isCLosing = false;

    public bool closed = true;
    public Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        // Every Start overwrites instance, so with several houses Fire1 controls the one that
        // started last.
        instance = this;
        anim =GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if(collision.tag =="Player"){
            Debug.Log("Trigger enter");
            if(!isOpening)
            OpenHouse();
        }
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if(collision.tag =="Player"){
            Debug.Log("Trigger exit");
            if(!isCLosing)
            CloseHouse();
        }
    }

    private void setOpen(){}

    public void OpenHouse(){
        isCLosing = false;        
        closed = false;
        // PlayerController reads this flag to decide whether Fire1 opens or closes.
        PlayerController.instance.openedHouse = true;
        anim.SetBool("isClosing",false);
        anim.SetBool("isOpening",true);
    }

    public void CloseHouse(){
        isOpening = false;
        isCLosing = true;
        PlayerController.instance.openedHouse = false;
        anim.SetBool("isOpening",false);
        anim.SetBool("isClosing",true);
    }

    private void setClosed(){
        closed = true;
        
    }
}

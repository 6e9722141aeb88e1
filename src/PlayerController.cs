using UnityEngine;

/// <summary>
/// Player input and singleton. Holding Jump shows the beam object and loops the beam sound.
/// Releasing it clears isBeaming on the item BeamController last touched and hides the beam, so
/// that item stops being pulled. Fire1 toggles the house through HouseFlip.instance.
/// </summary>
public class PlayerController : MonoBehaviour {
    public static PlayerController instance;
    public GameObject zaBeam;
    public bool isUsingBeam = false;
    public bool openedHouse = false;

    public AudioClip beamClip;
    public AudioSource asource;
    // Start is called before the first frame update
    void Start() {
        if(instance == null){
            instance = this;
        }else{
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update() {
        HandleBeams();
        HandleHouse();
    }

    private void HandleHouse() {
        if (Input.GetButtonDown("Fire1")) {
            if (!openedHouse) {
                HouseFlip.instance.OpenHouse();
            } else {
                HouseFlip.instance.CloseHouse();
            }
        }
    }

    private void HandleBeams() {
        // GetAxis is smoothed, so any positive value counts as held, even while it ramps up.
        if (Input.GetAxis("Jump") > 0) {            
            asource.clip = beamClip;
            asource.loop = true;
            isUsingBeam = true;
            Debug.Log(transform.rotation);
            zaBeam.SetActive(true);

        } else {
            if (zaBeam.activeInHierarchy) {
                // p stays null until the beam has touched an item.
                if(zaBeam.GetComponent<BeamController>().p!=null)
                zaBeam.GetComponent<BeamController>().p.isBeaming = false;
                zaBeam.SetActive(false);
            }
            isUsingBeam= false;
        }
        
        // The sound follows isUsingBeam, which EnemyController also clears when a projectile hits
        // the player.
        if(isUsingBeam){
            if (!asource.isPlaying)
            asource.Play();
        }else{
            asource.Stop();
        }
    }
}

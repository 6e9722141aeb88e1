using UnityEngine;

public class ScoreScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        // The player entering the zone delivers nothing, so it counts nothing.
        if (collision.tag=="Player")
            return;
        // Counting goes by object name. "Human" and "car" match TargetSpawner's switch, and any
        // other name counts as a human.
        switch(collision.name){
            case "Human":
                TargetSpawner.instance.humanSpawns -=1;
                        TargetSpawner.instance.humanText.text = TargetSpawner.instance.humanSpawns.ToString();
                        break;
            case "car":
                TargetSpawner.instance.cowSpawns--;
                        TargetSpawner.instance.cowText.text = TargetSpawner.instance.cowSpawns.ToString();
                        break;
            default:
                TargetSpawner.instance.humanSpawns -=1;
                        TargetSpawner.instance.humanText.text = TargetSpawner.instance.humanSpawns.ToString();
                        break;
            
        }
        // Each delivery lowers the remaining count. The win triggers at zero or below.
        TargetSpawner.instance.noOfSpawnedItems--;
        Destroy(collision.gameObject);
        // Each delivered item adds 5 seconds, capped at the slider's maximum.
        GameManager.instance.timer.value +=5;
        if(GameManager.instance.timer.value >= GameManager.instance.timer.maxValue)
                    GameManager.instance.timer.value = GameManager.instance.timer.maxValue;
        if(!(TargetSpawner.instance.noOfSpawnedItems>0)){
            GameManager.instance.Win();
        }
    }
}

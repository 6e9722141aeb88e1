using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole spawn order at Start, then releases one item every spawnDelay seconds at a
/// random child spawn point. Start picks a random item count, fills spawnQueue with random prefabs,
/// and tallies the Human and car entries into counters that ScoreScript later decrements. Any other
/// name counts as human, and the static instance gives ScoreScript access to these counters.
/// </summary>
public class TargetSpawner : MonoBehaviour
{
    public static TargetSpawner instance;

    public GameObject[] prefabs;
    public float spawnDelay = 5;

    
    [Tooltip("This should be randomly generated")]
    public int noOfSpawnedItems = 10;
    public GameObject[] spawnQueue;
    private float spawnTimer = 0;

    private int prefabIndex = 0;

    public Text humanText;
    public Text cowText;
    public int humanSpawns;
    public int cowSpawns = 0;
    public Transform[] spawnLocations;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        // GetComponentsInChildren includes this object's own Transform, so the spawner's position
        // is also a possible spawn point.
        spawnLocations = GetComponentsInChildren<Transform>();
        // The int overload excludes the maximum: an inspector value of 10 gives 10 to 29 items.
        noOfSpawnedItems = Mathf.RoundToInt(Random.Range(noOfSpawnedItems,noOfSpawnedItems*3));
        // Starting at zero makes Update spawn the first item on the first frame.
        spawnTimer = 0;
        PresetSpawnOrder();
        // The labels start with an X prefix, but ScoreScript writes only the bare number when it
        // updates them.
        instance.humanText.text = "X " + instance.humanSpawns.ToString();
        instance.cowText.text = "X " + instance.cowSpawns.ToString();
    }

    private void PresetSpawnOrder(){
        spawnQueue = new GameObject[noOfSpawnedItems];
        for(int i = 0; i < noOfSpawnedItems; i++){
            spawnQueue[i] = prefabs[Random.Range(0,prefabs.Length)];
            Debug.Log("Spawn for "+ i + " is " + spawnQueue[i].name);
            switch(spawnQueue[i].name){
                case "Human":
                    humanSpawns++;
                        break;
                case "car":
                    cowSpawns++;
                        break;
                default:
                    humanSpawns++;
                        break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

        spawnTimer -= Time.deltaTime;
        if(spawnTimer <= 0){
            spawnTimer = spawnDelay;
            SpawnPrefab();
        }
    }

    private void SpawnPrefab(){        

        if(prefabIndex < spawnQueue.Length)
        {
            if(spawnQueue[prefabIndex]!=null){
            Transform spawnPos = spawnLocations[Random.Range(0,spawnLocations.Length)].transform;
            
            GameObject o = Instantiate(spawnQueue[prefabIndex], spawnPos.position, Quaternion.identity);
            // The engine names a copy "<name>(Clone)"; the item takes the prefab's own name, which
            // ScoreScript counts by.
            o.name = spawnQueue[prefabIndex].name;
            // Parenting to the spawn point makes the item move with it.
            o.transform.SetParent(spawnPos);
        }
            // The index advances even for a null slot, so the queue is used up after Length
            // spawns.
            prefabIndex++;
        }
    }
}

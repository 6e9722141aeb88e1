using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Global game state held as a singleton: the first instance keeps the static reference and later
/// ones destroy their GameObject. Menu buttons load scenes and store the difficulty under the
/// PlayerPrefs key dificult, which PlayerMovement reads. Update shows or hides the menus from the
/// flags and, while in game and not paused, drains the timer slider, calling Loose at zero;
/// ScoreScript adds time and calls Win. A coroutine swaps in a random news line every five seconds.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public bool mainMenuEnabled = true;
    public bool inGame = false;
    public bool isPaused = false;

    public int actualKills = 0;
    public bool isMuted = false;

    public GameObject mainMenu;
    public GameObject gameMenu;

    public string[] newsAlerts;

    private string activeNewsText;
    public Text newsText;

    public Slider timer;

    public int targetKills;

    public GameObject winScreen;
    public Text winTextbox;
    public string winMessage;
    public string looseMessage;

    public void Mute(){
        isMuted = !isMuted;
    }

    // Start is called before the first frame update
    void Start()
    {
        if(instance == null){
            instance = this;
        }else{
            // Removing later copies keeps instance pointing at the first manager.
            Destroy(this.gameObject);
        }

        if(SceneManager.GetActiveScene().name == "Main"){
            mainMenuEnabled = true;
        }else
        {
            StartCoroutine(UpdateTheNews());
        }
    }

    public void QuitGame(){
         Application.Quit();
    }

    public void GoHome(){
        SceneManager.LoadScene("Main");
    }

    public void StartGame(){
        winScreen.SetActive(false);
        mainMenuEnabled = false;
        inGame = true;
        SceneManager.LoadScene("Game");
        // LoadScene finishes on a later frame, so this value is already stored when the new
        // scene's PlayerMovement.Start reads it.
        PlayerPrefs.SetInt("dificult", 0);
        StartCoroutine(UpdateTheNews());
    }

    public void HardMode(){
        winScreen.SetActive(false);
        mainMenuEnabled = false;
        inGame = true;
        SceneManager.LoadScene("Game");
        PlayerPrefs.SetInt("dificult", 1);
        StartCoroutine(UpdateTheNews());
    }

    private void UpdateNews(){
        Debug.Log("UPdating news");
        // The int overload excludes the maximum, so every index from 0 to Length-1 can come up; an
        // empty newsAlerts would throw here.
        activeNewsText = newsAlerts[Random.Range(0,newsAlerts.Length)];
        newsText.text = activeNewsText;
    }

    IEnumerator UpdateTheNews(){
        UpdateNews();
        yield return new WaitForSeconds(5);
        // Each pass starts a new coroutine after five seconds, giving an endless refresh.
        StartCoroutine(UpdateTheNews());
    }
    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape toggles the menu and the pause together. Once the win or lose screen shows,
                // the game stays paused.
                mainMenuEnabled = !mainMenuEnabled;
                isPaused = !isPaused || winScreen.activeSelf;
            }

        if (mainMenuEnabled)
        {
            mainMenu.SetActive(true);
        }else 
        {
            mainMenu.SetActive(false);
        }

        if(SceneManager.GetActiveScene().name == "Game"){
            inGame = true;
        }
        
        if(inGame){
            gameMenu.SetActive(true);

            if(!isPaused){
                // The slider value counts seconds: with a value of 60 the player has 60 unpaused
                // seconds.
                timer.value -= Time.deltaTime;
                
                // Loose pauses the game, so the drain and this check stop after the first call.
                if(timer.value <= 0)
                    Loose();
            }

        }else
            gameMenu.SetActive(false);

        
    }

    public void Win(){
        winScreen.SetActive(true);
        winTextbox.text = winMessage;
        isPaused = true;
        Debug.Log("You win");
    }

    private void Loose(){
        winScreen.SetActive(true);
        winTextbox.text = looseMessage;
        isPaused = true;
        Debug.Log("You lost");
    }

}

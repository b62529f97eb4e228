/*
 * Freezes the game behind the game-over panel and offers a way back to the start scene or out of
 * the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class GameOver : MonoBehaviour {

    // Use this for initialization
    public GameObject gameOverUI;
    public static bool GameIsPaused = false;
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
    public void Pause()
    {
        gameOverUI.SetActive(true);
        Time.timeScale = 0f;
        GameIsPaused = true;
    }
    public void MainMenu()
    {
        // Time.timeScale persists across scene loads, so it is reset first or the menu would stay
        // frozen.
        Time.timeScale = 1f;
        GameIsPaused = false;
        SceneManager.LoadScene("StartScene");
    }
    
    public void QuitGame()
    {
        Application.Quit();
    }
}

/*
 * Shows or hides the role-change panel and freezes or resumes game time; PlayerController calls
 * Pause when the first player's HP runs out, and GameIsPaused records the state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeRole : MonoBehaviour {

    // Use this for initialization
    public static bool GameIsPaused = false;
    public GameObject changeRoleUI;
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void Resume()
    {
        changeRoleUI.SetActive(false);
        Time.timeScale = 1f;
        GameIsPaused = false;
    }

    public void Pause()
    {
        changeRoleUI.SetActive(true);
        Time.timeScale = 0f;
        GameIsPaused = true;

    }

}

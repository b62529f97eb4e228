/*
 * Button handlers that load scenes by name, quit the application, or pause and resume the game
 * through Time.timeScale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartSceneJump : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnClickStory2()
    {
        SceneManager.LoadScene("Story2");
    }
    public void OnClickStory3()
    {
        SceneManager.LoadScene("Story3");
    }

    public void OnClickStart()
    {
        SceneManager.LoadScene("MainScene");
    }

    public void OnClickQuit()
    {
        Application.Quit();
    }

    public void OnClickHelp()
    {
        SceneManager.LoadScene("HelpScene");
    }
    
    public void OnClickBack()
    {
        SceneManager.LoadScene("StartScene");
    }

    public void OnClickStory()
    {
        SceneManager.LoadScene("StoryScene");
    }

    /// <summary>
    /// Pausing only zeroes Time.timeScale, which persists across scene loads, so play stays frozen
    /// until OnClickContinue sets it back to 1.
    /// </summary>
    public void OnClickPause()
    {
        //游戏暂停
        Time.timeScale = 0;
    }

    public void OnClickContinue()
    {
        Debug.Log("游戏继续");
        Time.timeScale = 1;
    }
}

/*
 * Each frame it copies the platformer2 character's facing into FaceRight for bullet aiming, sets
 * player1's gravity from the two weight flags, and writes both scores into their UI texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    // Use this for initialization
    public static GameManager sTheGlobalBehavior;
    public bool FaceRight = true;

    public Text Player1Score ;
    public Text Player2Score;
    public int player1Score ;
    public int player2Score;
    public PlatformerCharacter2D platformer1, platformer2;
    public PlayerController player1, player2;

    void Start () {
        sTheGlobalBehavior = this;
	}
    void Update()
    {
        FaceRight = platformer2.checkRight();
        // MoreWeight sets gravity scale 7 and LessWeight sets 3; if both conditions hold in one
        // frame, the later LessWeight wins.
        if (player2.weight == 1)
        {
            player1.MoreWeight();
        }
        if (player1.weight == 2)
        {
            player1.LessWeight();
        }
        Player1Score.text = "Player1 Score: " + player1Score.ToString();
        Player2Score.text = "Player2 Score: " + player2Score.ToString();
        
    }
}

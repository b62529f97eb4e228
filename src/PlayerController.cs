/*
 * Handles one player's input, scoring, damage and role swap. The object named Player2 (isHey) is
 * the attacker: it swings with a timed trigger collider and can fire lightning. The other object
 * takes damage from colliders on Player2 or from bullets, into a shared HP bar. Keys, axes and
 * score accounts are chosen from isHey and ifKilled. When the defender's HP first runs out, it and
 * Player2 set ifKilled, which swaps controls and accounts; a second depletion ends the game.
 * Update latches input each frame and FixedUpdate passes it to PlatformerCharacter2D.Move.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PlatformerCharacter2D))]
public class PlayerController : MonoBehaviour
{
	private PlatformerCharacter2D m_Character;
	private Animator m_animator;
	private Rigidbody2D m_rigid;
    /// <summary>
    /// Jump request latched in Update and cleared in FixedUpdate after Move; PlatformController
    /// also writes it.
    /// </summary>
    public bool m_Jump;
	private Renderer m_renderer;
	private bool isKillZone;
	private bool attack;
    /// <summary>
    /// Set by Water triggers to 1 on Player2 and 2 on any other object; GameManager reads it to
    /// choose Player1's gravity.
    /// </summary>
    public int weight;
	private int weaponType;
	private float m_time;

	private GameManager m_manager;
	private HPManager m_HPmanager;
	/// <summary>
	/// Seconds of real time that the attack collider stays enabled after a swing.
	/// </summary>
	private float m_HitTime = 1.0f;

	private float m_HitStart;

	private CapsuleCollider2D m_AttackCollider;
	private Animator m_Animator;
    public bool ifKilled = false;
    private ChangeRole m_changeRole;
    private GameOver m_gameOver;

    private PlayerController AnotherController;

    /// <summary>
    /// False for two real-time seconds after a hit, so further hits in that window are ignored.
    /// </summary>
    private bool m_CanBeAttacked = true;

    private float m_AttackTime = 2.0f;
    private float m_AttackStart;

    /// <summary>
    /// True only for the object named Player2; any other name leaves it false, as for Player1.
    /// </summary>
    private bool isHey;
	void Awake ()
	{
		m_Character = GetComponent<PlatformerCharacter2D>();
		m_animator = GetComponent<Animator>();
		m_rigid = GetComponent<Rigidbody2D>();
        m_renderer = GetComponent<Renderer>();
        // Configures the first CapsuleCollider2D on the object, after adding one, as a disabled
        // trigger 0.7 units along local x; HitCheck enables it during a swing.
        gameObject.AddComponent<CapsuleCollider2D>();
		m_AttackCollider = gameObject.GetComponent<CapsuleCollider2D> ();
		m_AttackCollider.enabled = false;
		m_AttackCollider.isTrigger = true;
		m_AttackCollider.offset = new Vector2(0.7f, 0);
		m_AttackCollider.size = new Vector2(0.5f, 1.0f);

        m_changeRole = GameObject.Find("Canvas").GetComponent<ChangeRole>();
        if (m_changeRole != null)
        {
            Debug.Log("ChangeRoleUI exists");
        }
        m_gameOver = GameObject.Find("Canvas").GetComponent<GameOver>();
        if (m_gameOver != null)
        {
            Debug.Log("GameOverUI exists");
        }

        if (gameObject.name == "Player1")
        {
            isHey = false;
        }
        else if (gameObject.name == "Player2")
        {
            isHey = true;
        }


        // Every controller finds the same GameManager and the same HP Bar, so both players share
        // one HP value and one pair of scores.
        m_manager = GameObject.Find("Main Camera").GetComponentInChildren<GameManager>();
		if (m_manager != null)
		{
			Debug.Log("Game Manager exists");
		}

		m_HPmanager = GameObject.Find("HP Bar").GetComponent<HPManager>();
		if (m_HPmanager != null)
		{
			Debug.Log("HP Manager exists");
		}
    }

	private void Update()
	{
        // Kill-zone penalty, edge wrapping and weapon cycling run every frame, both before and
        // after the swap.
        DetectKillZone();
        DetectBoundry();
        ChangeWeapon();
        if (!ifKilled)
        {
            // Polls only while no jump is pending, so a press caught in Update survives until the
            // next FixedUpdate consumes it.
            if (!m_Jump)
            {
                // Before the swap, Player1 jumps with W and Player2 with the up arrow; the
                // ifKilled branch below swaps the keys.
                if (!isHey)
                {
                    m_Jump =  Input.GetKeyDown(KeyCode.W);
                }
                else
                {
                    m_Jump = Input.GetKeyDown(KeyCode.UpArrow);
                }
            }
            // Only the non-Hey object awards the survival bonus: 10 points every 5 seconds, to
            // player1Score before the swap and player2Score after. With m_time starting at 0, the
            // first award comes once Time.time passes 5.
            if ((Time.time - m_time) > 5)
            {
                if (!isHey)
                {
                    m_manager.player1Score += 10;
                }
                m_time = Time.time;
            }
        }
        else if (ifKilled)
        {
            if (!m_Jump)
            {
                if (isHey)
                {
                    m_Jump = Input.GetKeyDown(KeyCode.W);
                }
                else if (!isHey)
                {
                    m_Jump = Input.GetKeyDown(KeyCode.UpArrow);
                }
            }
            if ((Time.time - m_time) > 5)
            {
                if (!isHey)
                {
                    m_manager.player2Score += 10;
                }
                m_time = Time.time;
            }
        }
        if (isHey) HitCheck();
        // Once two real seconds have passed since the last hit, damage is accepted again; after
        // m_AttackStart is reset to 0, this check keeps passing.
        if (Time.realtimeSinceStartup - m_AttackStart >= m_AttackTime)
        {
            m_CanBeAttacked = true;
            m_AttackStart = 0;
        }

    }
    private void FixedUpdate()
    {
        // Read the inputs.
        if (!ifKilled)
        {
            float h = 0;
            if (!isHey)
            {
                // Horizontal axes follow the same swap as the jump keys: each player's own axis
                // before ifKilled, the other player's after.
                h = Input.GetAxis("Player1 Horizontal");
            }
            else if (isHey)
            {
                h = Input.GetAxis("Player2 Horizontal");
            }
            // Pass all parameters to the character control script.
            m_Character.Move(h, attack, m_Jump);
            // Attack and jump are consumed once per physics step, so a single press acts only
            // once.
            attack = false;
            m_Jump = false;
        }
        else if (ifKilled)
        {
            float h = 0;
            if (isHey)
            {
                h = Input.GetAxis("Player1 Horizontal");
            }
            else if (!isHey)
            {
                h = Input.GetAxis("Player2 Horizontal");
            }
            // Pass all parameters to the character control script.
            m_Character.Move(h, attack, m_Jump);
            attack = false;
            m_Jump = false;
        }
        
    }

    public void DetectBoundry()
    {
        // Pulls the player back inside the screen: a player left of the left edge moves 10 units
        // right, one past the right edge moves 10 units left, so x -9 becomes 1.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(m_Character.transform.position);
        if (screenPos.x < 0) m_rigid.transform.position = new Vector2(m_rigid.transform.localPosition.x + 10, m_rigid.transform.localPosition.y);
        if (screenPos.x > Screen.width) m_rigid.transform.position = new Vector2(m_rigid.transform.localPosition.x - 10, m_rigid.transform.localPosition.y);
    }

    public void ChangeWeapon()
    {
        // Both controllers read the same M key. weaponType modulo 3 picks the Animator Type: 0
        // hammer, 1 magic, 2 disk blade; for example, four presses give 4 % 3 = 1, magic.
        if (Input.GetKeyDown(KeyCode.M)) weaponType++;
        // Hammer
        if (weaponType % 3 == 0)
        {
            m_animator.SetInteger("Type", 0);
        }
        // magic
        if (weaponType % 3 == 1)
        {
            m_animator.SetInteger("Type", 1);
        }
        // DiskBlade
        if (weaponType % 3 == 2)
        {
            m_animator.SetInteger("Type", 2);
        }
    }

    public void MoreWeight()
    {
        m_rigid.gravityScale = 7;
    }
    public void LessWeight()
    {
        m_rigid.gravityScale = 3;
    }
    public void DetectKillZone()
    {
        // While flagged, the player blinks for one second and then loses 10 points.
        if (isKillZone)
        {
            timeSpentInvincible += Time.deltaTime;

            if (timeSpentInvincible < 1.0f)
            {
                // The blink period is 0.3 s and the player is visible once the phase passes 0.15:
                // 0.2 s shows, while 0.35 s (phase 0.05) hides.
                float remainder = timeSpentInvincible % 0.3f;
                m_renderer.enabled = remainder > 0.15f;
            }else
            {
                // The penalty hits the account this object scores for: Player2 costs player2Score
                // and Player1 costs player1Score before the swap, reversed after.
                if (!ifKilled)
                {
                    if (isHey)
                    {
                        m_manager.player2Score -= 10;
                    }
                    else
                    {
                        m_manager.player1Score -= 10;
                    }
                }else
                {
                    if (isHey)
                    {
                        m_manager.player1Score -= 10;
                    }
                    else
                    {
                        m_manager.player2Score -= 10;
                    }
                }
                // Clearing the flag ends the cycle; continued contact with the kill zone sets it
                // again through OnCollisionStay2D and starts another one-second cycle.
                timeSpentInvincible = 0.0f;
                m_renderer.enabled = true;
                isKillZone = false;
            }
        }
    }
    private float timeSpentInvincible = 0.0f;

    public void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.collider.tag == "KillZone")
        {
            isKillZone = true;
            Debug.Log("Status:"+isKillZone.ToString());
        }
    }
    

    public void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("exe");
        if (collision.tag == "Water")
        {
            if (isHey)
            {
                weight = 1;
            }else
            {
                weight = 2;
            }
        }
        // Pickups Property1, Property2 and Property3 add 15, 30 and 50 points to the same account
        // mapping used for the kill-zone penalty.
        if (collision.tag == "Property1")
        {
            if (!ifKilled)
            {
                if (isHey)
                {
                    m_manager.player2Score += 15;
                }
                else
                {
                    m_manager.player1Score += 15;
                }
            }else
            {
                if (isHey)
                {
                    m_manager.player1Score += 15;
                }
                else
                {
                    m_manager.player2Score += 15;
                }
            }
        }
        if (collision.tag == "Property2")
        {
            if (!ifKilled)
            {
                if (isHey)
                {
                    m_manager.player2Score += 30;
                }
                else
                {
                    m_manager.player1Score += 30;
                }
            }
            else
            {
                if (isHey)
                {
                    m_manager.player1Score += 30;
                }
                else
                {
                    m_manager.player2Score += 30;
                }
            }
        }
        if (collision.tag == "Property3")
        {
            if (!ifKilled)
            {
                if (isHey)
                {
                    m_manager.player2Score += 50;
                }
                else
                {
                    m_manager.player1Score += 50;
                }
            }
            else
            {
                if (isHey)
                {
                    m_manager.player1Score += 50;
                }
                else
                {
                    m_manager.player2Score += 50;
                }
            }
        }
        // Only the non-Hey object takes damage, from a trigger entry by a collider whose object is
        // named Player2 or is tagged Bullet.
        if (!ifKilled)
        {
            if (!isHey && (collision.gameObject.name == "Player2" || collision.gameObject.tag == "Bullet") && (m_CanBeAttacked))
            {
                m_AttackStart = Time.realtimeSinceStartup;
                m_CanBeAttacked = false;
                Debug.Log("Hey(Player2) hit Bye(Player1)");
                // Damage depends on this object's Animator Type, which follows the shared M-key
                // cycle: hammer 35, magic 15, disk blade 25. From 100 HP the hammer needs three
                // hits (65, 30, -5).
                if (m_animator.GetInteger("Type") == 0)
                {
                    m_HPmanager.HP = m_HPmanager.HP - 35;
                }
                else if (m_animator.GetInteger("Type") == 1)
                {
                    m_HPmanager.HP = m_HPmanager.HP - 15;
                }
                else
                {
                    m_HPmanager.HP = m_HPmanager.HP - 25;
                }
                // Depletion triggers the swap: HP refills to 100, this controller and Player2's
                // set ifKilled, and the role-change panel pauses the game.
                if (m_HPmanager.HP <= 0)
                {
                    m_HPmanager.HP = 100;
                    ifKilled = true;
                    AnotherController = GameObject.Find("Player2").GetComponent<PlayerController>();
                    if (AnotherController != null)
                    {
                        Debug.Log("Player exchanged");
                        AnotherController.ifKilled = true;
                        m_changeRole.Pause();
                    }else
                    {
                        Debug.Log("Player2's Controller doesn't exist");
                    }
                }
            }
        }else if (ifKilled && !isHey)
        {
            // After the swap every hit costs a flat 40, so from 100 HP the third hit (60, 20, -20)
            // clamps HP to 0 and opens the game-over panel.
            if (collision.gameObject.name == "Player2" || collision.gameObject.tag == "Bullet")
            {
                if (m_CanBeAttacked)
                {
                    m_AttackStart = Time.realtimeSinceStartup;
                    m_CanBeAttacked = false;
                    Debug.Log("Hey(Player1) hit Bye(Player2)");
                    m_HPmanager.HP = m_HPmanager.HP - 40;
                    if (m_HPmanager.HP <= 0)
                    {
                        m_HPmanager.HP = 0;
                        Debug.Log("Game end");
                        m_gameOver.Pause();
                    }
                }
            }
        }
    }
    public void GenerateBullet()
    {
        // Loads the Lightning prefab from Resources on every shot and places it at this player's
        // local position.
        GameObject lightning = Instantiate(Resources.Load("Prefabs/Lightning") as GameObject);
        lightning.transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
        // Direction comes from GameManager.FaceRight, which mirrors the facing of the character
        // assigned as platformer2.
        if (m_manager.FaceRight)
        {
            lightning.transform.right = m_rigid.transform.right;
        }
        else
        {
            lightning.transform.right = -m_rigid.transform.right;
        }
    }
    public void HitCheck()
    {
        if (!ifKilled)
        {
            if (isHey)
            {
                // A swing starts only when none is running (m_HitStart 0). It enables the hitbox
                // for m_HitTime real seconds, and a magic swing also fires lightning 0.7 seconds
                // later through Invoke.
                if (m_HitStart <= 0)
                {
                    // Before the swap, holding LeftShift swings again as soon as each swing ends;
                    // after the swap, each swing needs a fresh J press.
                    attack = Input.GetKey(KeyCode.LeftShift);

                    if (attack)
                    {
                        if (m_animator.GetInteger("Type") == 1)
                        {
                            Invoke("GenerateBullet", 0.7f);
                        }

                        m_HitStart = Time.realtimeSinceStartup;
                        m_AttackCollider.enabled = true;
                    }
                }
                else if ((Time.realtimeSinceStartup - m_HitStart) >= m_HitTime)
                {
                    m_HitStart = 0;
                    m_AttackCollider.enabled = false;
                }
            }
        }else if (ifKilled)
        {
            if (isHey)
            {
                if (m_HitStart <= 0)
                {
                    attack = Input.GetKeyDown(KeyCode.J);

                    if (attack)
                    {
                        if (m_animator.GetInteger("Type") == 1)
                        {
                            Invoke("GenerateBullet", 0.7f);
                        }

                        m_HitStart = Time.realtimeSinceStartup;
                        m_AttackCollider.enabled = true;
                    }
                }
                else if ((Time.realtimeSinceStartup - m_HitStart) >= m_HitTime)
                {
                    m_HitStart = 0;
                    m_AttackCollider.enabled = false;
                }
            }
        }
    }
}

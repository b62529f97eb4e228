/*
 * Moves a 2D character from per-step input. A ground probe sets the grounded state on every
 * physics step. Move turns a horizontal value, an attack flag and a jump flag into velocity,
 * facing and a jump impulse, and feeds the Animator parameters Ground, vSpeed, Attack and Speed.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Assertions.Must;
using UnityEngine.EventSystems;

public class PlatformerCharacter2D : MonoBehaviour
{
    [SerializeField]
    private bool m_AirControl = false;
    [SerializeField]
    private LayerMask m_WhatIsGround;

    private Transform m_GroundCheck;
    const float k_GroundedRadius = .2f;
    private bool m_Grounded;
    private Transform m_CeilingCheck;
    const float k_CeilingRadius = .01f;
    private Animator m_Anim;
    private Rigidbody2D m_Rigidbody2D;
    [SerializeField]
    private float m_MaxSpeed = 10f;
    [SerializeField]
    private float m_JumpForce = 400f;
    [Range(0,1)]
    [SerializeField]
    private float m_CrouchSpeed = .36f;
    private bool m_FacingRight = true;

    private void Awake()
    {
        m_GroundCheck = transform.Find("GroundCheck");
        m_CeilingCheck = transform.Find("CeilingCheck");
        m_Anim = GetComponent<Animator>();
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
    }
    private void FixedUpdate()
    {
        m_Grounded = false;
        // Any collider on the ground layers within 0.2 units of GroundCheck counts as ground,
        // except one on this object itself.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
                m_Grounded = true;
        }
        m_Anim.SetBool("Ground", m_Grounded);
        m_Anim.SetFloat("vSpeed", m_Rigidbody2D.velocity.y);
    }
    public void Move (float move, bool attack, bool jump)
    {
        // An attack already showing in the Animator stays on while the tiny ceiling probe touches
        // ground layers, even when the caller passes false.
        if (!attack && m_Anim.GetBool("Attack"))
        {
            if (Physics2D.OverlapCircle(m_CeilingCheck.position, k_CeilingRadius, m_WhatIsGround))
                attack = true;
        }
        m_Anim.SetBool("Attack", attack);

        if (m_Grounded || m_AirControl)
        {
            // Attacking scales movement: a move of 1 becomes 0.36, which gives 3.6 units per
            // second at the default max speed of 10.
            move = (attack ? move * m_CrouchSpeed : move);
            m_Anim.SetFloat("Speed", Mathf.Abs(move));
            m_Rigidbody2D.velocity = new Vector2 (move * m_MaxSpeed, m_Rigidbody2D.velocity.y);

            if (move > 0 && !m_FacingRight)
                Flip();
            else if (move < 0 && m_FacingRight)
                Flip();
        }
        
        // Grounded is cleared at once, so a second call before the next FixedUpdate cannot add the
        // force again.
        if (m_Grounded && jump && m_Anim.GetBool("Ground"))
        {
            m_Grounded = false;
            m_Anim.SetBool("Ground", false);
            m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
        }
    }
    public bool checkRight()
    {
        return m_FacingRight;
    }
    public bool checkGrounded()
    {
        return m_Grounded;
    }
    private void Flip()
    {
        m_FacingRight = !m_FacingRight;
        Vector3 theScale = transform.localScale;
        // Mirrors the sprite by negating the x scale, which also mirrors child transforms such as
        // the two probes.
        theScale.x *= -1;
        transform.localScale = theScale;
    }
}

/*
 * Drives a platform that can spin at a fixed rate and shuttle between two waypoints, and lets
 * objects tagged Hey or Bye ride it. While the platform is moving, unrotated and not spinning, a
 * landing player is parented to it so it is carried along. Its jump flag is cleared on every
 * physics step of contact. On leaving, the player goes back under the parent recorded in Start and
 * gets a jump request.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;

public class PlatformController : MonoBehaviour
{
        /// <summary>
        /// Degrees per second about the z axis; at the default 30, a full turn takes 12 seconds.
        /// </summary>
        public float zAngle = 30; // 每秒钟的旋转幅度为30度
        public float speed = 3;
        public bool Rotate;
        public bool Moving;

        public Transform[] movePos;
        /// <summary>
        /// Index of the waypoint being approached; only 0 and 1 are ever used, so movePos needs at
        /// least two entries.
        /// </summary>
        public int curMov = 0; // 到达该平台的顺序

        private Transform heyDefTrans;
        private Transform byeDefTrans;

        // Start is called before the first frame update
        void Start()
        {
            // Overrides the Inspector value, so the platform first heads for movePos[1].
            curMov = 1;

            // Records the parents of the first objects tagged Hey and Bye, so OnCollisionExit2D
            // can put a leaving player back under them.
            heyDefTrans = GameObject.FindGameObjectWithTag("Hey").transform.parent;
            byeDefTrans = GameObject.FindGameObjectWithTag("Bye").transform.parent;
        }

        // Update is called once per frame
        void Update()
        {
            if (Rotate)
            {
                transform.Rotate(0, 0, zAngle * Time.deltaTime);
            }

            if (Moving)
            {
                transform.position = Vector2.MoveTowards (transform.position, movePos[curMov].position,
                    speed * Time.deltaTime);

                // Within 0.1 units the index flips between 0 and 1, so the platform ping-pongs
                // between the two waypoints.
                if (Vector2.Distance(transform.position, movePos[curMov].position) < 0.1)
                {
                    if (curMov == 0)
                    {
                        curMov = 1;
                    }
                    else
                    {
                        curMov = 0;
                    }
                }
            }
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            // Compares the rotation quaternion's z component with exactly 0, so riding applies
            // only to an unrotated, moving, non-spinning platform.
            if (gameObject.transform.rotation.z == 0 && Moving && ! Rotate)
            {
                if (other.collider.CompareTag("Hey") || other.collider.CompareTag("Bye"))
                {
                    other.collider.gameObject.transform.parent = gameObject.transform;
                    Debug.Log("Player jump on the moving platform");
                }
            }
        }

        private void OnCollisionStay2D(Collision2D other)
        {
            if (gameObject.transform.rotation.z == 0 && Moving && !Rotate)
            {
                if (other.collider.CompareTag("Hey") || other.collider.CompareTag("Bye"))
                {
                    other.gameObject.GetComponent<PlayerController>().m_Jump = false;
                    Debug.Log("Player is on the moving platform");
                }
            }
        }

        private void OnCollisionExit2D(Collision2D other)
        {
            if (gameObject.transform.rotation.z == 0 && Moving && !Rotate)
            {
                if (other.collider.CompareTag("Hey"))
                {
                    other.collider.gameObject.transform.parent = heyDefTrans;
                    // Setting m_Jump to true hands the next PlayerController.FixedUpdate a jump
                    // request, which Move honours only when the character is grounded.
                    other.gameObject.GetComponent<PlayerController>().m_Jump = true;
                    Debug.Log("Player leave the moving platform");
                }
                else if (other.collider.CompareTag("Bye"))
                {
                    other.collider.gameObject.transform.parent = byeDefTrans;
                    other.gameObject.GetComponent<PlayerController>().m_Jump = true;
                    Debug.Log("Player leave the moving platform");
                }
            }
        }
    }

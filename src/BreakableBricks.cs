/*
 * Destroys this brick when an object named Player1 or Player2 enters its trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class BreakableBricks : MonoBehaviour { 
	public void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.name == "Player2" || other.gameObject.name == "Player1")
		{
			Destroy (this.gameObject);
		}
	}
}

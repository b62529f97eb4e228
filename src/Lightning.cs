using UnityEngine;

public class Lightning : MonoBehaviour {
	private const float LightningSpeed = 10;	// 1s 10 unit
	/// <summary>
	/// Lifetime is counted in frames, not seconds: 400 frames is about 6.7 s at 60 fps.
	/// </summary>
	private const int kLifeTime = 400;
	private int mLifeCount;
	// Use this for initialization
	void Start () {
		mLifeCount = kLifeTime;
	}
	// Update is called once per frame
	void Update () {
		transform.position += transform.right * (LightningSpeed * Time.smoothDeltaTime);
		mLifeCount--;
		if (mLifeCount <= 0) Destroy(transform.gameObject);
	}
	public void OnTriggerEnter2D(Collider2D collision)
	{
		// Touching an object tagged Bye removes the bolt.
		if (collision.tag == "Bye")
		{
			Destroy(transform.gameObject);
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

public class HPManager : MonoBehaviour {
    public float HP;
    public Slider HPslider;
	// Use this for initialization
	void Start () {
        HP = 100;
        // Update copies HP into the slider every frame, so HP is read in slider units.
        HPslider.value = HPslider.maxValue;
	}
	
	// Update is called once per frame
	void Update () {
        HPslider.value = HP;
	}
}

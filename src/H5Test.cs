using UnityEngine;

public class H5Test : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Touching Instance is what makes the panel appear. SetUp itself does nothing.
        H5Mgr.Instance.SetUp();
	}
	
	// Update is called once per frame
	void Update () {
	}
}

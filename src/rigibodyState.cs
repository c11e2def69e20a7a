using UnityEngine;

public class rigibodyState : MonoBehaviour {
	public Rigidbody2D r2d;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// Shows every frame whether the assigned body is asleep; r2d must be set or this throws.
	/// </summary>
	void OnGUI(){
		GUILayout.Label (r2d.IsSleeping ().ToString ());
	}
}

using UnityEngine;


public class LoginContro : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Goes straight to the main scene, without the loading scene and synchronously.
		GameControl.GetInstance().SetState(GameControl.STATE.MAIN_MENU, false, false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

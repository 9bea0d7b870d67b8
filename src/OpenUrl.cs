/*
 * Opens the configured Android URL on OnClick; when the android flag is cleared, the object
 * deactivates itself at Start instead.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour {
	public bool android = true;
	public bool IOS = true;
	public bool WP8 = true;

	public string andoidURL;
	public string iosURL;
	public string wp8URL;

	// Use this for initialization
	void Start () {
		if(!android){
			gameObject.SetActive(false);
		}
	}
	
	void OnClick () {
		Application.OpenURL(andoidURL);
	}
}

/*
 * On OnClick, deactivates the parent GameObject, hiding it and its children.
 */
using UnityEngine;

public class CloseParent : MonoBehaviour {

	private void OnClick(){
		this.transform.parent.gameObject.SetActive (false);
	}
}

/*
 * Shows the good or the miss marker, then destroys itself when its tween ends.
 */
using UnityEngine;

public class GoodAndMiss : MonoBehaviour {

	public GameObject good;
	public GameObject miss;
	
	public void Init(bool isGood){
		good.SetActive (isGood);
		miss.SetActive (!isGood);
	}


	public void EndTween(){
		Destroy (gameObject);
	}
}

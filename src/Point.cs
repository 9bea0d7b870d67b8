/*
 * Marks a falling point on a numbered line as a hit when it is checked inside its min_y to max_y
 * band. It counts as a mistake when checked outside the band, or when it falls below min_y without
 * being checked. wasClick lets each point be judged only once.
 */
using UnityEngine;

public class Point : MonoBehaviour {

	public int lineNum;
	public int min_y;
	public int max_y;
	private bool wasClick;

	public void TweenEnd(){
		Destroy (gameObject);
	}

	void Start(){
		// The fall duration comes from GameHero's current speed.
		GetComponent<TweenPosition> ().duration = GameHero.Instance.curSpeed;
	}

	public void SetLine(int _num){
		lineNum = _num;
		GetComponent<UI2DSprite>().sprite2D = GameHero.Instance.spritesPoint [lineNum];
	}
	
	void Update () {
		if(!wasClick){
			if(transform.localPosition.y <  min_y){
				wasClick = true;
				GetComponent<UI2DSprite>().sprite2D = GameHero.Instance.spriteLosePoint;
				GameHero.Instance.Mistake();
			}
		}
	}

	public bool Check(SoundButton sb){
		if(wasClick){
			return false;
		}
		wasClick = true;
		// Example: with min_y 0 and max_y 50, a point at y 30 scores, while one at y 70 is a
		// mistake.
		if((transform.localPosition.y >=min_y) && (transform.localPosition.y <=max_y)){
			GameHero.Instance.AddScore(1);
			Destroy(this.gameObject);
			GoodMiss(true, sb.transform);
			return true;
		}else{
			GameHero.Instance.Mistake();
			GetComponent<UI2DSprite>().sprite2D = GameHero.Instance.spriteLosePoint;
			GoodMiss(false, sb.transform);
			return false;
		}
	}


	public void GoodMiss(bool isGood, Transform _tr){
		GameObject g = Instantiate (GameHero.Instance.goodAndMissPrefab, _tr);
		g.transform.localPosition = Vector3.zero;
		g.GetComponent<GoodAndMiss> ().Init (isGood);
	}
}

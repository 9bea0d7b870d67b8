/*
 * Switches which of the select, game and end panels is visible and keeps a wrapping index over the
 * selectable items. Start sets index 0 and mode 4 and loads a game at once, and every mode button
 * reloads the game through GameHero. Awake sets the static Instance and the index bound, which the
 * other methods rely on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HeroSelect : MonoBehaviour {

	public static HeroSelect Instance;
	public GameObject selectContainer;
	public GameObject gameContainer;
	public GameObject endContainer;
	public int itemIndex;
	public GameObject[] selectItems;
	private int maxIndex;
	private int prevIndex;
	public int mode;
	public GameObject container0;
	public GameObject container1;

	void Awake () {
		Instance = this;
		// Highest valid index: with three items it is 2, so SwitchRight from 2 wraps to 0.
		maxIndex = selectItems.Length-1;
		selectItems[0].SetActive(true);
		container0.SetActive(true);
		container1.SetActive(false);
	}

	void Start () {
		itemIndex=0;
		mode = 4;
		LoadGame ();
	}


	public void SwitchLeft(){
		prevIndex = itemIndex;
		// Moving left from the first item wraps to the last one.
		if(itemIndex == 0){
			itemIndex = maxIndex;
		}else{
			itemIndex--;
		}
		// The old item is hidden before the new one is shown, so with a single item that item
		// stays visible.
		selectItems[prevIndex].SetActive(false);
		selectItems[itemIndex].SetActive(true);
	}

	public void SwitchRight(){
		prevIndex = itemIndex;
		if(itemIndex == maxIndex){
			itemIndex = 0;
		}else{
			itemIndex++;
		}
		selectItems[prevIndex].SetActive(false);
		selectItems[itemIndex].SetActive(true);
	}

	public void ShowSelect(){
		selectContainer.SetActive (true);
		gameContainer.SetActive (false);
		endContainer.SetActive (false);
	}

	public void ShowGame(){
		selectContainer.SetActive (false);
		gameContainer.SetActive (true);
		endContainer.SetActive (false);
	}

	public void ShowEnd(){
		selectContainer.SetActive (false);
		gameContainer.SetActive (false);
		endContainer.SetActive (true);
	}

	public void LoadGame(){
		// GameHero receives the current index and mode before the game panel is shown.
		GameHero.Instance.OpenGame (itemIndex, mode);
		ShowGame ();
	}

	public void Next(){
		container0.SetActive(false);
		container1.SetActive(true);
	}


	public void SetMode(int _mode){
		mode = _mode;
		LoadGame ();
	}

	public void SetMode1(){
		SetMode (1);
	}

	public void SetMode2(){
		SetMode (2);
	}

	public void SetMode3(){
		SetMode (3);
	}

	public void SetMode4(){
		SetMode (4);
	}

	public void BtnBack(){
		// Back loads the menu scene only from the first container; from the second container it
		// returns to the first.
		if(container0.activeSelf){
			SceneManager.LoadScene("menu");
		}else{
			container0.SetActive(true);
			container1.SetActive(false);		
		}
	}
}

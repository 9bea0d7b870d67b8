/*
 * Switches between the select, game and end containers, cycles through selectable items, and
 * starts a run by handing itemIndex and mode to GameHero.OpenGame. Start fixes itemIndex 0 and
 * mode 4, so the scene goes straight into the scoring game; the SetMode buttons load again with
 * another mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IngameSelect : MonoBehaviour
{
    public static IngameSelect Instance;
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

	private void Awake()
    {
        Instance = this;

        // Indices wrap between 0 and maxIndex, so selectItems must hold at least one item.
        maxIndex = selectItems.Length - 1;
        selectItems[0].SetActive(true);

		container0.SetActive(true);
		container1.SetActive(false);
	}

	void Start()
	{
		itemIndex = 0;
        mode = 4;

		LoadGame();
	}
	public void SwitchLeft()
    {
        prevIndex = itemIndex;
        // Wraps around: with 3 items, moving left from 0 lands on 2.
        if (itemIndex == 0)
            itemIndex = maxIndex;
        else
            itemIndex--;

        selectItems[prevIndex].SetActive(false);
        selectItems[itemIndex].SetActive(true);
    }

    public void SwitchRight()
    {
        prevIndex = itemIndex;
        // With 3 items, moving right from 2 lands on 0.
        if (itemIndex == maxIndex)
            itemIndex = 0;
        else
            itemIndex++;

        selectItems[prevIndex].SetActive(false);
        selectItems[itemIndex].SetActive(true);
    }

    public void ShowSelect()
    {
        selectContainer.SetActive(true);
        gameContainer.SetActive(false);
        endContainer.SetActive(false);
    }

    public void ShowGame()
    {
        selectContainer.SetActive(false);
        gameContainer.SetActive(true);
        endContainer.SetActive(false);
    }

    public void ShowEnd()
    {
        selectContainer.SetActive(false);
        gameContainer.SetActive(false);
        endContainer.SetActive(true);
    }

    public void LoadGame()
    {
        // Relies on GameHero.Instance having been set in GameHero's Awake before this runs.
        GameHero.Instance.OpenGame(itemIndex, mode);
        ShowGame();
    }

	public void Next()
	{
		container0.SetActive(false);
		container1.SetActive(true);
	}

	public void SetMode(int _mode)
	{
		mode = _mode;
		LoadGame();
	}

	public void SetMode1()
	{
		SetMode(1);
	}
	public void SetMode2()
	{
		SetMode(2);
	}
	public void SetMode3()
	{
		SetMode(3);
	}
	public void SetMode4()
	{
		SetMode(4);
	}

	public void BtnBack()
	{
		// Back first returns from the second panel to the first; only from the first panel does it
		// leave for the menu scene.
		if (container0.activeSelf == false )
		{
			container0.SetActive(true);
			container1.SetActive(false);
		}
		else
		SceneManager.LoadScene("menu");
	}
}

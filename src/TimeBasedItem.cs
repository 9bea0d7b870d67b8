using UnityEngine;

/// <summary>
/// Reward button. After its reward is granted it waits waitTime seconds, counting down on its label,
/// before it can be used again.
/// </summary>
public class TimeBasedItem : MonoBehaviour
{
	public TypeOfReward rewardType;
	public float waitTime = 600f;
	public UILabel timeLabel;

	float timeLeft;
	string readyText;

	void Start()
	{
		readyText = timeLabel.text;
	}

	void OnClick()
	{
		if (timeLeft > 0f)
			return;

		RewardedVideoController.Instance.SetTimeBasedItem(this);
		RewardedVideoController.Instance.ShowRewardDialog(rewardType);
	}

	public void OnVideoShown()
	{
		if (rewardType == TypeOfReward.Free)
			RewardedVideoController.Instance.FreeReward();
		else
			RewardedVideoController.Instance.VideoReward();

		timeLeft = waitTime;
	}

	void Update()
	{
		if (timeLeft <= 0f)
			return;

		// Unscaled time keeps counting while the game is paused.
		timeLeft -= Time.unscaledDeltaTime;
		timeLabel.text = timeLeft > 0f ? RewardedVideoController.SecondsToTime(timeLeft) : readyText;
	}
}

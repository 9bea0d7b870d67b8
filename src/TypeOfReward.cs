/// <summary>
/// Picks which RewardedVideoController reward a TimeBasedItem grants: FreeReward or VideoReward.
/// </summary>
[System.Serializable]
public enum TypeOfReward
{
	Free,
	Video
}

/// <summary>
/// Serializable entry holding one lock item with its price and multiplier settings.
/// </summary>
[System.Serializable]
public class ListItem
{
	public LockItem lockItem;
	public bool useMultiplier;
	public float multiplier;
	public int price;
}

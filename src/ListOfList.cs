using System.Collections.Generic;

/// <summary>
/// One list of lock items. RewardedVideoController numbers the items and sets their multipliers and
/// prices by their place in the list.
/// </summary>
[System.Serializable]
public class ListOfList
{
	public List<ListItem> listItems = new List<ListItem>();
}

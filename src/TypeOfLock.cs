/// <summary>
/// A simple lock opens with a rewarded video; a shop lock is bought with coins.
/// </summary>
[System.Serializable]
public enum TypeOfLock
{
	Simple,
	Shop
}

/// <summary>
/// A drum pad either plays its sound once per press or keeps it looping until pressed again.
/// </summary>
[System.Serializable]
public enum ButtonType
{
	OneShot,
	Loop
}

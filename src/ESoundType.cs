/// <summary>
/// Sound kinds of TableSound: BGM loops (one at a time), SFX plays once.
/// </summary>
public enum ESoundType
{
	BGM,
	SFX,
}

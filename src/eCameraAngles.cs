/// <summary>
/// Lists three camera angles as enum values numbered 0, 1 and 2.
/// </summary>
public enum eCameraAngles
{
	Normal,
	BirdView,
	Hud
}

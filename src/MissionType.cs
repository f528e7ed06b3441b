/// <summary>
/// Numbered as the character table's mission_type.
/// </summary>
public enum MissionType
{
	None = 0,
	PlayTime = 1,
	DefeatTriangle = 2,
	DefeatCircle = 3
}

/// <summary>
/// A team as chosen for a match: its short name and shirt colour (channels 0..255).
/// </summary>
[System.Serializable]
public class TeamDefinition
{
	public string nameShort;
	public int r;
	public int g;
	public int b;
}

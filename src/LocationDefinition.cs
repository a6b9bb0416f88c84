/// <summary>
/// A beach as chosen for a match: its sand colour (channels 0..255).
/// </summary>
[System.Serializable]
public class LocationDefinition
{
	public int sandR;
	public int sandG;
	public int sandB;
}

using UnityEngine;

/// <summary>
/// The player's choices for the match: the two teams, the location and the mode.
/// </summary>
public class PlayerProfile : GameEngineSingleton<PlayerProfile>
{
	public TeamDefinition selectedTeam1;
	public TeamDefinition selectedTeam2;
	public LocationDefinition selectedLocationDefinition;
	public bool demo;
	public bool isMultiplayer;
}

/*
 * Plays the click sound where the audio listener is; audioListener must be set before Click.
 */
using UnityEngine;

public class GameEngineAudio : GameEngineSingleton<GameEngineAudio>
{
	public AudioClip audioClipClick;
	public AudioListener audioListener;

	public void Click()
	{
		AudioSource.PlayClipAtPoint(audioClipClick, audioListener.transform.position);
	}
}

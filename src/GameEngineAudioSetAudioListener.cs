/*
 * Registers this object's AudioListener with the audio singleton when it awakes.
 */
using UnityEngine;

public class GameEngineAudioSetAudioListener : MonoBehaviour
{
    public void Awake()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.audioListener = this.GetComponent<AudioListener>();
    }

}

/// <summary>
/// Singleton prefab holding two analytics debug switches as public fields.
/// </summary>
[global::Prefab("GameEngineDebugSupport")]
public class GameEngineDebugSupport : GameEngineSingleton<GameEngineDebugSupport>
{
	public bool debugAnalytics;
	public bool sendAnalyticsInEditorMode;
}

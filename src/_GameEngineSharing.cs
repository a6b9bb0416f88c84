using UnityEngine;

#if UNITY_ANDROID || UNITY_IPHONE
using Prime31;
#endif


#if UNITY_ANDROID

internal class ValueObject
{
	public object val;

	public ValueObject() {}
	public ValueObject( object aVal )
	{
		this.val = aVal;
	}
}

[Prefab]
public class GameEngineSharing : GameEngineSingleton<GameEngineSharing>
{

	public RenderTexture rt;

	public GameEngineSharing()
	{}

	// BEGIN basic functions
	public bool IsSupported()
	{
		return true;
	}

	public void ShareText( string subject, string text )
	{
        EtceteraAndroid.shareWithNativeShareIntent( text, subject, @"Choose app to share with", null );
	}

	public void ShareTexture2D( string subject, string text, Texture2D texture )
	{
        var pathToImage = System.IO.Path.Combine( Application.persistentDataPath, "shareImage.png" );
        System.IO.File.WriteAllBytes( pathToImage, texture.EncodeToPNG() );
        EtceteraAndroid.shareWithNativeShareIntent( text, subject, @"Choose app to share with", pathToImage );
	}

}

#endif

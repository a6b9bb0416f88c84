/*
 * Checks engine services reached through GameEngineSingleton: text encryption with a key,
 * analytics forwarding, sharing of text and of a texture saved as PNG, and how singletons are
 * named and kept across level loads. The analytics and sharing tests clear the stubs' static
 * recorded lists first, because those lists outlive a single test.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Prime31;
using UnityEngine;
using Xunit;

public class GameEngineTests
{
	/// <summary>
	/// Both texts come back in whole 16-byte blocks, and one of them has non-ASCII letters. A
	/// 32-character key works too, so only other key lengths, such as the five of "short", give
	/// null.
	/// </summary>
	[Fact]
	public void CryptRoundTripsTextsWithA16ByteKeyAndRefusesOtherKeySizes()
	{
		Engine.Reset();
		GameEngineCrypt crypt = GameEngineSingleton<GameEngineCrypt>.Instance;
		foreach (string text in new[] { "highscore=4711", "Strand über alles, 32 Punkte" })
		{
			byte[] encrypted = crypt.encrypt(text, "0123456789abcdef");
			Assert.Equal(0, encrypted.Length % 16);
			Assert.Equal(text, crypt.decrypt(encrypted, "0123456789abcdef"));
		}
		Assert.Equal("x", crypt.decrypt(crypt.encrypt("x", "0123456789abcdef0123456789abcdef"), "0123456789abcdef0123456789abcdef"));
		Assert.Null(crypt.encrypt("highscore", "short"));
	}

	[Fact]
	public void DecryptGivesNullForAWrongKeySizeOrBytesNotInWholeBlocks()
	{
		GameEngineCrypt crypt = GameEngineSingleton<GameEngineCrypt>.Instance;
		byte[] encrypted = crypt.encrypt("highscore", "0123456789abcdef");
		Assert.Null(crypt.decrypt(encrypted, "short"));
		// 15 bytes is one short of a 16-byte block, and decrypt answers that with null rather than
		// an exception.
		Assert.Null(crypt.decrypt(new byte[15], "0123456789abcdef"));
	}

	[Fact]
	public void AnalyticsEventsAndTransactionsReachTheService()
	{
		Engine.Reset();
		UnityEngine.Analytics.Analytics.events.Clear();
		UnityEngine.Analytics.Analytics.transactions.Clear();
		GameEngineAnalyticsUnity analytics = GameEngineSingleton<GameEngineAnalyticsUnity>.Instance;
		analytics.LogEvent("matchWon", new Dictionary<string, object> { { "sets", 2 } });
		analytics.LogEvent("menu");
		analytics.TrackTransaction("coins", 0.99m, "EUR", "receipt", "signature");

		Assert.Equal("matchWon", UnityEngine.Analytics.Analytics.events[0].name);
		Assert.Equal(2, UnityEngine.Analytics.Analytics.events[0].data["sets"]);
		Assert.Equal("menu", UnityEngine.Analytics.Analytics.events[1].name);
		// LogEvent without data hands on null, not an empty dictionary.
		Assert.Null(UnityEngine.Analytics.Analytics.events[1].data);
		UnityEngine.Analytics.Analytics.Purchase purchase = Assert.Single(UnityEngine.Analytics.Analytics.transactions);
		Assert.Equal(("coins", 0.99m, "EUR", "receipt", "signature"), (purchase.productId, purchase.amount, purchase.currency, purchase.receiptPurchaseData, purchase.signature));
	}

	[Fact]
	public void SharingATextureWritesItAsPngAndSharesThePath()
	{
		Engine.Reset();
		EtceteraAndroid.shared.Clear();
		GameEngineSharing sharing = GameEngineSingleton<GameEngineSharing>.Instance;
		Texture2D texture = new Texture2D(4, 2);
		texture.SetPixel(0, 1, new Color(1, 0, 0));
		sharing.ShareText("Score", "21:18");
		sharing.ShareTexture2D("Score", "My match", texture);

		Assert.True(sharing.IsSupported());
		// ShareText takes the subject first and the text second, and a text share carries no image
		// path.
		Assert.Equal(("21:18", "Score", null), (EtceteraAndroid.shared[0].text, EtceteraAndroid.shared[0].subject, EtceteraAndroid.shared[0].imagePath));
		string path = EtceteraAndroid.shared[1].imagePath;
		Assert.Equal(Path.Combine(Application.persistentDataPath, "shareImage.png"), path);
		Assert.Equal("My match", EtceteraAndroid.shared[1].text);
		byte[] png = File.ReadAllBytes(path);
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[0..8]);
		Assert.Equal(new byte[] { 0, 0, 0, 4, 0, 0, 0, 2 }, png[16..24]);
		// IDAT comes straight after IHDR, so its length starts at 33: 8 signature bytes plus
		// IHDR's 4 length, 4 type, 13 data and 4 CRC bytes. Its data starts 8 bytes later, at 41.
		int idatLength = png[33] << 24 | png[34] << 16 | png[35] << 8 | png[36];
		MemoryStream pixels = new MemoryStream();
		new ZLibStream(new MemoryStream(png, 41, idatLength), CompressionMode.Decompress).CopyTo(pixels);
		byte[] rows = pixels.ToArray();
		// Each of the 2 rows holds one filter byte and 4 pixels of 4 bytes, so 2 × 17 = 34 bytes.
		Assert.Equal(2 * (1 + 4 * 4), rows.Length);
		// The pixel set at y = 1 leads the first stored row after filter byte 0, so the encoder
		// writes the texture's top row first.
		Assert.Equal(new byte[] { 0, 255, 0, 0, 255 }, rows[0..5]);
	}

	/// <summary>
	/// Instance stays the same object after Application.LoadLevel. After a reset it finds a
	/// component added to any GameObject instead of making its own.
	/// </summary>
	[Fact]
	public void SingletonsAreNamedAfterTheirPrefabOrClassAndFoundInTheScene()
	{
		Engine.Reset();
		GameEngineDebugSupport debug = GameEngineSingleton<GameEngineDebugSupport>.Instance;
		Assert.Equal("GameEngineDebugSupport", debug.name);
		Assert.Same(debug, GameEngineSingleton<GameEngineDebugSupport>.Instance);
		Assert.Equal("GameEngineCrypt", GameEngineSingleton<GameEngineCrypt>.Instance.name);
		Assert.Equal("PlayerProfile", GameEngineSingleton<PlayerProfile>.Instance.name);

		Application.LoadLevel("Menu");
		Assert.Same(debug, GameEngineSingleton<GameEngineDebugSupport>.Instance);

		Engine.Reset();
		GameEngineAudio audio = new GameObject("Sounds").AddComponent<GameEngineAudio>();
		Assert.Same(audio, GameEngineSingleton<GameEngineAudio>.Instance);
	}
}

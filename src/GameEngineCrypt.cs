using System.Security.Cryptography;
using System.Text;
using UnityEngine;

[Prefab]
public class GameEngineCrypt : GameEngineSingleton<GameEngineCrypt>
{

	public byte[]  encrypt(string toEncrypt, string key)
	{
		try
		{
			byte[] keyBytes = Encoding.UTF8.GetBytes(key);//get the bytes of the key
			byte[] toEncryptBytes = Encoding.UTF8.GetBytes(toEncrypt); //convert the string to encrypt in bytes

			RijndaelManaged rDel = new RijndaelManaged(); //RijndaelManaged is an implementation of the AES Algorithm. Other providers include TripleDESCryptoServiceProvider for eg.
			// The key's UTF-8 byte count must be 16, 24 or 32, e.g. 16 ASCII characters give a
			// 128-bit key; any other length throws.
			rDel.Key = keyBytes; //the secret key
			rDel.Mode = CipherMode.ECB; //the encryption mode
			rDel.Padding = PaddingMode.ISO10126; // The padding mode

			ICryptoTransform cTransform = rDel.CreateEncryptor(); //the engine that does the encryption
			return cTransform.TransformFinalBlock(toEncryptBytes, 0, toEncryptBytes.Length); //actual encryption process
		} catch {
		}
		// Every failure, such as a null argument or a bad key length, ends here, so callers must
		// check for null.
		return null;
	}
	public string decrypt(byte [] toEncryptArray, string key)
	{
		try 
		{

			byte[] keyBytes = Encoding.UTF8.GetBytes(key);//get the byte code of the key
			
			RijndaelManaged rDel = new RijndaelManaged(); //RijndaelManaged is an implementation of the AES Algorithm. Other providers include TripleDESCryptoServiceProvider for eg.
			rDel.Key = keyBytes; //the secret key
			rDel.Mode = CipherMode.ECB; //the encryption mode
			rDel.Padding = PaddingMode.ISO10126; // The padding mode
			
			ICryptoTransform cTransform = rDel.CreateDecryptor(); //the engine that does the decryption

			// Input must be a whole number of 16-byte blocks, or this throws and null is returned.
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length); //actual decryption process
			return Encoding.UTF8.GetString(resultArray);
		} catch {
		}
		return null;

	}
}

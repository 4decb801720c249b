/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, using a 128-bit key derived from a
 * passphrase and a fixed IV. Ciphertext is returned and accepted as Base64 text. Both methods
 * derive the key the same way, so decryption needs the passphrase used to encrypt. Test logs a
 * full round trip.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;
using System.Security.Cryptography;

public static class Encrypt
{
	
	// One block (16 bytes), the IV size of the 128-bit block cipher
	const string initVector = "vebgpil9vebgpil9";
	// This constant is used to determine the keysize of the encryption algorithm
	const int keysize = 128;
	public static string EncryptString (string plainText, string passPhrase)
	{
		byte[] initVectorBytes = Encoding.UTF8.GetBytes (initVector);
		byte[] plainTextBytes = Encoding.UTF8.GetBytes (plainText);
		PasswordDeriveBytes password = new PasswordDeriveBytes (passPhrase, null);
		// keysize / 8 is 16 bytes, the 128-bit key.
		byte[] keyBytes = password.GetBytes (keysize / 8);
		// Rijndael's default 128-bit block and PKCS7 padding apply, so the output is the input
		// length rounded up to the next multiple of 16; for example, 20 bytes become 32.
		RijndaelManaged symmetricKey = new RijndaelManaged ();
		symmetricKey.Mode = CipherMode.CBC;
		ICryptoTransform encryptor = symmetricKey.CreateEncryptor (keyBytes, initVectorBytes);
		MemoryStream memoryStream = new MemoryStream ();
		CryptoStream cryptoStream = new CryptoStream (memoryStream, encryptor, CryptoStreamMode.Write);
		cryptoStream.Write (plainTextBytes, 0, plainTextBytes.Length);
		// Writes the padded last block; without it, the final bytes would be lost.
		cryptoStream.FlushFinalBlock ();
		byte[] cipherTextBytes = memoryStream.ToArray ();
		memoryStream.Close ();
		cryptoStream.Close ();
		// Base64 lets the binary result be stored and passed around as text.
		return Convert.ToBase64String (cipherTextBytes);
	}
	
	public static string DecryptString (string cipherText, string passPhrase)
	{
		byte[] initVectorBytes = Encoding.ASCII.GetBytes (initVector);
		// Throws FormatException if the input is not valid Base64.
		byte[] cipherTextBytes = Convert.FromBase64String (cipherText);
		PasswordDeriveBytes password = new PasswordDeriveBytes (passPhrase, null);
		byte[] keyBytes = password.GetBytes (keysize / 8);
		RijndaelManaged symmetricKey = new RijndaelManaged ();
		symmetricKey.Mode = CipherMode.CBC;
		ICryptoTransform decryptor = symmetricKey.CreateDecryptor (keyBytes, initVectorBytes);
		MemoryStream memoryStream = new MemoryStream (cipherTextBytes);
		CryptoStream cryptoStream = new CryptoStream (memoryStream, decryptor, CryptoStreamMode.Read);
		// Plaintext is never longer than the ciphertext, so this buffer is large enough. Only the
		// first decryptedByteCount bytes are decoded.
		byte[] plainTextBytes = new byte[cipherTextBytes.Length];
		// A read may give fewer bytes than are left, so read until the stream ends
		int decryptedByteCount = 0, readCount;
		while ((readCount = cryptoStream.Read (plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
			decryptedByteCount += readCount;
		memoryStream.Close ();
		cryptoStream.Close ();
		return Encoding.UTF8.GetString (plainTextBytes, 0, decryptedByteCount);
	}
	
	public static void Test (string plainText, string passPhrase)
	{
		Debug.Log ("PlainText " + plainText);
		string encryptedText = EncryptString (plainText, passPhrase);
		Debug.Log ("EncryptedText " + encryptedText);
		string decryptedText = DecryptString (encryptedText, passPhrase);
		Debug.Log ("Decrypted " + decryptedText);
	}
	
}

/*
 * Encrypts and decrypts byte commands with AES in CBC mode with PKCS7 padding, and frames the
 * ciphertext as Base64 text ending in a newline. The public methods build the shared static cipher
 * on first use. They then pass the work to the Validated methods, which expect the cipher to exist
 * already.
 */
using System.Security.Cryptography;
using System.Text;
using System;

public class Encrypt
{

	private static RijndaelManaged _aes;
	private static string CRYPT_KEY = "CRYPT_KEY_HERE16";
	private static string INITIALIZATION_VECTOR = "AODVNUASDNVVAOVF";

	public static void CreateAes()
	{
		if (CRYPT_KEY.Length > 0)
		{
			_aes = new RijndaelManaged ();
			_aes.BlockSize = 128;
			_aes.KeySize = 256;
			_aes.Mode = CipherMode.CBC;
			_aes.Padding = PaddingMode.PKCS7;
			// The key and IV are the UTF-8 bytes of the two string fields.
			_aes.Key = Encoding.UTF8.GetBytes(CRYPT_KEY);
			_aes.IV = Encoding.UTF8.GetBytes(INITIALIZATION_VECTOR);
		}
	}

	public static byte[] ValidatedEncryptCommand(byte[] command)
	{
		ICryptoTransform encryptor = _aes.CreateEncryptor();
		var byteArrayEncrypted = encryptor.TransformFinalBlock(command, 0, command.Length);
		string encryptedString = System.Convert.ToBase64String(byteArrayEncrypted);
		// A newline follows the Base64 text, and the decrypt side does not need to strip it
		// because Convert.FromBase64String skips whitespace.
		encryptedString += '\n';
		return Encoding.UTF8.GetBytes(encryptedString);
	}

	public static byte[] EncryptCommand(byte[] command)
	{
		if (_aes != null)
		{
			return ValidatedEncryptCommand(command);
		}
		else
		{
			CreateAes();
			return ValidatedEncryptCommand(command);
		}
	}

	public static byte[] ValidatedDecryptCommand(byte[] encryptedBytes)
	{
        string tmp = System.Text.Encoding.UTF8.GetString(encryptedBytes);
        byte[] encryptedData = System.Convert.FromBase64String(tmp);
        ICryptoTransform decryptor = _aes.CreateDecryptor ();
		var encryptedMessage = decryptor.TransformFinalBlock(encryptedData, 0,encryptedData.Length);
		return encryptedMessage;
	}
	public static byte[] DecryptCommand(byte[] encryptedBytes)
	{
		if (_aes != null)
		{
			return ValidatedDecryptCommand(encryptedBytes);
		}
		else
		{
			CreateAes();
			return ValidatedDecryptCommand(encryptedBytes);
		}
	}
}

/*
 * Turns text into Base64 of AES-GCM output under one fixed key, and back. The bytes are a random
 * 12-byte nonce, a 16-byte tag, then ciphertext as long as the UTF-8 text. Decrypt reads the same
 * offsets and answers "N/A" for empty input, bad Base64, data under 28 bytes or a tag that fails
 * to verify.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class SecurityCode
{
	private const int NonceSize = 12;
	private const int TagSize = 16;
	private static readonly byte[] key = Encoding.ASCII.GetBytes("q7Rk2vXm9TzL4wPc8NhB3sYd6GfJ1aUe");

	public SecurityCode()
	{
	}

	public string Encrypt(string text)
	{
		byte[] plain = Encoding.UTF8.GetBytes(text);
		// For "hi" this is 12 + 16 + 2 = 30 bytes, which Base64 writes as 40 characters.
		byte[] data = new byte[NonceSize + TagSize + plain.Length];
		Span<byte> nonce = data.AsSpan(0, NonceSize);
		RandomNumberGenerator.Fill(nonce);
		using (AesGcm aes = new AesGcm(key, TagSize))
		{
			aes.Encrypt(nonce, plain, data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize));
		}
		return Convert.ToBase64String(data);
	}

	public string Decrypt(string text)
	{
		if (string.IsNullOrEmpty(text)) return "N/A";
		try
		{
			byte[] data = Convert.FromBase64String(text);
			if (data.Length < NonceSize + TagSize) return "N/A";
			byte[] plain = new byte[data.Length - NonceSize - TagSize];
			using (AesGcm aes = new AesGcm(key, TagSize))
			{
				aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), plain);
			}
			return Encoding.UTF8.GetString(plain);
		}
		catch (FormatException)
		{
			return "N/A";
		}
		catch (CryptographicException)
		{
			return "N/A";
		}
	}
}

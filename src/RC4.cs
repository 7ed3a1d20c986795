/*
 * RC4 stream cipher over byte arrays, with string helpers that encode text as UTF-8 and carry
 * ciphertext as Base64. Because the keystream is XORed with the data, Encrypt and Decrypt run the
 * same code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public static class RC4
{
	private static Encoding enc = Encoding.UTF8;

	public static string Encrypt(string key, string data)
	{
		return Convert.ToBase64String(Encrypt(enc.GetBytes(key), enc.GetBytes(data)));
	}

	public static string Decrypt(string key, string data)
	{
		return enc.GetString(Encrypt(enc.GetBytes(key), Convert.FromBase64String(data)));
	}

	public static byte[] Encrypt(byte[] key, byte[] data)
	{
		return EncryptOutput(key, data).ToArray();
	}

	public static byte[] Decrypt(byte[] key, byte[] data)
	{
		return EncryptOutput(key, data).ToArray();
	}

	private static byte[] EncryptInitalize(byte[] key)
	{
		byte[] s = Enumerable.Range(0, 256)
		  .Select(i => (byte)i)
		  .ToArray();

		for (int i = 0, j = 0; i < 256; i++)
		{
			// Key scheduling repeats the key cyclically over 256 steps; an empty key makes i %
			// key.Length throw.
			j = (j + key[i % key.Length] + s[i]) & 255;

			Swap(s, i, j);
		}

		return s;
	}

	private static IEnumerable<byte> EncryptOutput(byte[] key, IEnumerable<byte> data)
	{
		byte[] s = EncryptInitalize(key);

		int i = 0;
		int j = 0;

		// i, j and s live in the closure, so the sequence has to be enumerated exactly once; the
		// public methods call ToArray at once.
		return data.Select((b) =>
		{
			i = (i + 1) & 255;
			j = (j + s[i]) & 255;

			Swap(s, i, j);

			return (byte)(b ^ s[(s[i] + s[j]) & 255]);
		});
	}

	private static void Swap(byte[] s, int i, int j)
	{
		byte c = s[i];

		s[i] = s[j];
		s[j] = c;
	}
}

/*
 * Tests the code that runs without a scene: RC4 against a fixed byte vector and as a string round
 * trip, and SaveManager's values written through PlayerPrefs, with each test pointing PlayerPrefs
 * at its own temporary file.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The first commit's code that needs no scene: RC4 and the saves through PlayerPrefs.
public class RC4Tests
{
	[Fact]
	public void BytesMatchTheKnownVector()
	{
		byte[] key = System.Text.Encoding.ASCII.GetBytes("Key");
		byte[] text = System.Text.Encoding.ASCII.GetBytes("Plaintext");
		Assert.Equal(new byte[] { 0xBB, 0xF3, 0x16, 0xE8, 0xD9, 0x40, 0xAF, 0x0A, 0xD3 }, RC4.Encrypt(key, text));
	}

	[Fact]
	public void StringFormRoundTrips()
	{
		string secret = RC4.Encrypt("YOUR_CRYPT_KEY", "0\nid\nname\n120\n3");
		Assert.NotEqual("0\nid\nname\n120\n3", secret);
		Assert.Equal("0\nid\nname\n120\n3", RC4.Decrypt("YOUR_CRYPT_KEY", secret));
	}
}

public class SaveManagerTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own file name, and because
	/// PlayerPrefs reloads whenever FilePath changes, no values carry over from one test to the
	/// next.
	/// </summary>
	private readonly string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

	public SaveManagerTests() { PlayerPrefs.FilePath = file; }

	/// <summary>
	/// File.Delete raises no error when the file was never written, so a test that never saves
	/// still cleans up.
	/// </summary>
	public void Dispose() { File.Delete(file); }

	[Fact]
	public void LoadGivesDefaultsWithoutASave()
	{
		ReturnObject data = SaveManager.LoadFromPlayerPrefs();
		Assert.Equal(new[] { 0, 3, 1, 0, 0 }, new[] { data.score, data.life, data.level, data.survivalBonus, data.bossKilled });
		Assert.False(SaveManager.CheckForExistingSave());
	}

	[Fact]
	public void SaveLoadsBackAndDeleteKeepsBossKilled()
	{
		SaveManager.SaveToPlayerPrefs(1200, 2, 5);
		SaveManager.SaveSurvivalBonusToPlayerPrefs(15);
		SaveManager.SaveBossKilledStatusToPlayerPrefs(1);
		ReturnObject data = SaveManager.LoadFromPlayerPrefs();
		Assert.Equal(new[] { 1200, 2, 5, 15, 1 }, new[] { data.score, data.life, data.level, data.survivalBonus, data.bossKilled });
		Assert.True(SaveManager.CheckForExistingSave());

		SaveManager.DeleteSave();
		data = SaveManager.LoadFromPlayerPrefs();
		Assert.False(SaveManager.CheckForExistingSave());
		// After DeleteSave, score, life and level are back to their defaults of 0, 3 and 1, while
		// bossKilled stays 1.
		Assert.Equal(new[] { 0, 3, 1, 1 }, new[] { data.score, data.life, data.level, data.bossKilled });
	}
}

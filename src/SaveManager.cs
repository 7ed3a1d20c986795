/*
 * Static helpers that store and load game progress in PlayerPrefs under fixed keys, calling
 * PlayerPrefs.Save after each write. LoadFromPlayerPrefs packs the values into a ReturnObject,
 * using defaults for a new game, and CheckForExistingSave decides from the life and level keys
 * whether a save exists.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour {

	public static void SaveToPlayerPrefs(int scoreValue, int lifeValue, int levelValue){
        PlayerPrefs.SetInt("score", scoreValue);
        PlayerPrefs.SetInt("life", lifeValue);
        PlayerPrefs.SetInt("level", levelValue);
        PlayerPrefs.Save();
    }
    
    public static void SaveScoreToPlayerPrefs(int scoreValue){
        Debug.Log("Saved score: " + scoreValue);
        PlayerPrefs.SetInt("score", scoreValue);
        PlayerPrefs.Save();
    }
    
    public static void SaveSurvivalBonusToPlayerPrefs(int survivalBonus){
        PlayerPrefs.SetInt("survivalBonus", survivalBonus);
        PlayerPrefs.Save();
    }
	
	public static void SaveBossKilledStatusToPlayerPrefs(int value){
		if(value == 0){
			Debug.Log("Save To PlayerPrefs: Boss is not killed... " + value);
		} else {
			Debug.Log("Save To PlayerPrefs: Boss IS killed... " + value);
		}
		PlayerPrefs.SetInt("bossKilled", value);
        PlayerPrefs.Save();
	}
    
    public static void SaveActualLevelToPlayerPrefs(int actualLvl){
        PlayerPrefs.SetInt("level", actualLvl);
        PlayerPrefs.Save();
    }

    public static void SaveHighscoreTableToPlayerPrefs(HighscoreEntry[] entries){
        // Writes one key per entry, hsList_score0 up to hsList_score(n-1), plus the count; keys
        // left from a longer earlier table stay, and hsList_count gives how many are current.
        for(int i= 0; i < entries.Length; i++) {
            PlayerPrefs.SetInt("hsList_score" + i, entries[i].score);
        }
        PlayerPrefs.SetInt("hsList_count", entries.Length);
        PlayerPrefs.Save();
    }
    
    public static void SaveRankIndexToPlayerPrefs(int rank) {
        PlayerPrefs.SetInt("rankIndex", rank);
        PlayerPrefs.Save();
        Debug.Log("index: " + rank);
    }
    
    public static ReturnObject LoadFromPlayerPrefs(){
        // Missing keys fall back to a score of 0, 3 lives and level 1; bossKilled and rankIndex
        // default to 0.
        ReturnObject data = new ReturnObject() {
            score = PlayerPrefs.GetInt("score", 0),
            life = PlayerPrefs.GetInt("life", 3),
            level = PlayerPrefs.GetInt("level", 1),
            survivalBonus = PlayerPrefs.GetInt("survivalBonus", 0),
            bossKilled = PlayerPrefs.GetInt("bossKilled"),
            rankIndex = PlayerPrefs.GetInt("rankIndex", 0)
        };

        return data;
    }
    
    /// <summary>
    /// bossKilled and the highscore keys are kept.
    /// </summary>
    public static void DeleteSave(){
       PlayerPrefs.DeleteKey("score");
       PlayerPrefs.DeleteKey("life");
       PlayerPrefs.DeleteKey("level");
       PlayerPrefs.DeleteKey("survivalBonus");
       PlayerPrefs.DeleteKey("rankIndex");
       PlayerPrefs.Save();
    }
    
    public static bool CheckForExistingSave(){
        // Without a default, GetInt returns 0 for missing keys, so a deleted save, or one stored
        // with 0 lives, reports false.
        int lifes = PlayerPrefs.GetInt("life");
        int level = PlayerPrefs.GetInt("level");
        if(level == 0 || lifes == 0) {
            return false;
        } else {
            return true;
        }
    }
}

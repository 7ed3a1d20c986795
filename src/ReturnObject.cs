/*
 * Plain holder for the values that SaveManager.LoadFromPlayerPrefs reads from PlayerPrefs.
 */
using UnityEngine;

public class ReturnObject{

    public int           score, life, level, survivalBonus;
    public int[]         playerScores;
    public int           rankIndex, bossKilled;
    
}

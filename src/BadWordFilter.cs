/*
 * Cleans player names for use: keeps only ASCII letters, digits and underscores, trims the result
 * to 16 characters, and flags it when it contains any loaded bad word. The bad-word list is read
 * from the "badwords" text resource in Start, or from a local file by the LoadBadWords coroutine,
 * one word per line. All state is static, so every caller shares the list, the last cleaned name
 * and its verdict. CheckName returns the cached name without re-checking when it is given again,
 * while CheckNameBool always re-checks and returns the name together with its verdict.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
 
[Serializable]
public sealed class ReturnValues
{
	public string name;
	public bool nameOk;
}
 
public class BadWordFilter : MonoBehaviour {
	public static string[] badWords;
	public static bool badWordsLoaded = false;
	
	public static string enteredName = "";
	public static bool enteredNameOK = true;
	static int maxNameLength = 16;
 
	
	void Start () {
		TextAsset newtext = (Resources.Load("badwords") as TextAsset);
		string text = newtext.text.Replace("\r", "");
		// Removing carriage returns first lets both CRLF and LF files split on '\n' alone, and
		// RemoveEmptyEntries drops blank lines, so an empty line can never match every name.
		badWords = text.Split(new char[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
		badWordsLoaded = true;
		Debug.Log("Badword filter loaded.");
	}
	
	/// <summary>
	/// On a load error the list becomes a single null entry; the Length &gt; 1 test in both checks
	/// then skips comparison, so every non-empty name passes.
	/// </summary>
	IEnumerator LoadBadWords() {
		badWordsLoaded = false;
		WWW www = new WWW("./badwords.txt");
		yield return www;
		
		if(www.error == null) {
			string text = www.text.Replace("\r", "");
			badWords = text.Split(new char[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
			Debug.Log("Badword filter loaded.");
		} else {
			badWords = new string[1];
			Debug.Log("Badword filter not initialized:\n" + www.error);
		}
		
		badWordsLoaded = true;
	}
	
	public static string CheckName(string _name) {
		//return same name if already checked
		if (_name == enteredName) {
			return _name;
		}
		
		// An empty name skips cleaning and leaves enteredNameOK as it was, so the verdict from the
		// previous check still stands.
		if (_name.Length > 0) {
			// For example, "Ab c!-9" becomes "Abc9"; characters outside the ASCII set, such as
			// accented letters, are removed as well.
			_name = Regex.Replace(_name, "[^a-zA-Z0-9_]","");
			
			if (_name.Length > maxNameLength) {
				// With maxNameLength 16, a 20-character cleaned name keeps its first 16 characters
				// before the bad-word search runs.
				_name = _name.Remove(maxNameLength);
			}
			
			enteredNameOK = true;
					
			if(badWordsLoaded && badWords.Length > 1) {
				//compare with badwords
				for(int i = 0; i < badWords.Length; ++i) {
					// This is a case-insensitive substring test, so a bad word anywhere inside a
					// longer name marks the whole name as not OK.
					if (_name.ToLower().IndexOf(badWords[i].ToLower()) >= 0) {
						enteredNameOK = false;	
						Debug.Log("BadWord detected: " + badWords[i]);
						break;
					}
				}
			}
		}

		// Caching the cleaned form means that passing back the returned name skips the check and
		// keeps the stored verdict.
		enteredName = _name;
		return _name;
	}
	
	/// <summary>
	/// Same cleaning as CheckName but without the cache's early return; it leaves its name and verdict
	/// as the cached ones. A name that is empty after cleaning always comes back as not OK.
	/// </summary>
	public static ReturnValues CheckNameBool(string _name){
		ReturnValues returnValues = new ReturnValues();
		if (_name.Length > 0) {
			_name = Regex.Replace(_name, "[^a-zA-Z0-9_]","");
			
			if (_name.Length > maxNameLength) {
				_name = _name.Remove(maxNameLength);
			}
			
			enteredNameOK = true;
					
			if(badWordsLoaded && badWords.Length > 1) {
				//compare with badwords
				for(int i = 0; i < badWords.Length; ++i) {
					if (_name.ToLower().IndexOf(badWords[i].ToLower()) >= 0) {
						enteredNameOK = false;	
						Debug.Log("BadWord detected: " + badWords[i]);
						break;
					}
				}
			}
		}

		enteredName = _name;
		if (_name.Length > 0) {
			returnValues.name = _name;
			returnValues.nameOk = enteredNameOK;
		} else {
			returnValues.name = String.Empty;
			returnValues.nameOk = false;
		}
		
		return returnValues;
	}
}

using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// One row of the online table; GetHighscore fills only name and score, so lvl stays 0 for
/// downloaded rows.
/// </summary>
[Serializable]
public class HighscoreEntry 
{
	public string name;
	public int score;
	public int lvl;
	public override string ToString()
	{
		return string.Format("[HighscoreEntry name=" + name + " score=" + score + "]");
	}	
}

public class Highscore : MonoBehaviour 
{
	private string urlSetHighscore = "http://www.highscores.example/dev/space_invaders/sethighscore.php";
	private string highscoreUrl = "http://www.highscores.example/dev/space_invaders/gethighscore.php";
	private string pullReqUrl = "http://www.highscores.example/dev/space_invaders/pullRequest.php";
	private string playerName = "Your Name Here";
	private string kBoardString = string.Empty;
	private string checkedName = string.Empty;
	private bool test = true;
	
	private int[] scoreBuffer;
	public HighscoreEntry[] scores;
	/// <summary>
	/// Filled by GetHighscoreForRanking; because it is static, other scripts can read the latest
	/// ranking without a reference to this component.
	/// </summary>
	public static int[] rankingScore;
	public static int[] ranks;
	private static string uniqueId;
	
	private Rect highscoreWindowBackgroundRect;
	private Rect highscoreLabelRect;
	private Rect highscoreHelperRect;
	private Rect highscoreCounterRect;
	private Rect highscoreNameRect;
	private Rect highscorePointsRect;
	
	private Rect nameEntryBackgroundRect;
	private Rect nameEntryLabelRect;
	private Rect nameEntryRect;
	private Rect saveButtonRect;
	private Rect declineButtonRect;
	private Rect homeButtonRect;

	private Rect debugRect;
	
	private string debugString = string.Empty;
	
	public bool showHighscore;
	
	public GUIStyle highscoreGuiStyle;
	public GUIStyle backButtonStyle;
	public GUIStyle buttonBarStyle;
	
	private GameManager gManager;

	private int stringExtension;
	
	private TouchScreenKeyboard keyboard;
	private bool userHasHitReturn;
	private bool isKeyboardOpen;
	private bool loadingRanksRdy;
	private bool validName;
	private bool scoreSubmitted;
	private int topHundred;
	private bool nameEntryOpen;
	private bool showTextfield;
	private Vector2 scrollPosition = Vector2.zero;
	
	private AudioSource mainSource;

	/// <summary>
	/// Static row counter shared by DrawHighscoreEntry's loop and its scroll view height; after
	/// each loop it holds the number of rows drawn.
	/// </summary>
	static int i = 1;

    private void Start()
    {
		mainSource = gameObject.GetComponent<AudioSource>();
		mainSource.volume = 0.4f;
		
		Time.timeScale = 1;
		
		if(showHighscore)
		{
			showTextfield = true;
			nameEntryOpen = true;
			InitializeRects();
			Debug.Log("show highscore");
		}
		
		// Read on every Start but created only once per device, since GetUniqueId persists it in
		// PlayerPrefs.
		uniqueId = GetUniqueId();
		
		gManager = gameObject.GetComponent<GameManager>();
    }

    private void Update()
    {
			// Debug builds only: pressing E submits the current game score under a random name,
			// using level 1 when no level is stored.
			if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.E))
			{
				stringExtension = (new System.Random()).Next(9999);
				int currentLvl = PlayerPrefs.GetInt("level");

				if(currentLvl == 0)
                {
					currentLvl = 1;
                }
				string generatedString = "GeneratedEntry_"+stringExtension.ToString();

				StartCoroutine(CreateHighscoreEntry(generatedString, gManager.score.ToString(),currentLvl.ToString()));
        	    Debug.Log("ScoreEntry made..");
			}

            if(showHighscore)
            {
                if(isKeyboardOpen)
                {
                    // keyboard.done marks the return press; userHasHitReturn then triggers name
                    // validation in DrawNameEntryWindow on the next OnGUI.
                    if (keyboard.done)
                    {
                        playerName = keyboard.text;
                        isKeyboardOpen = false;
                        userHasHitReturn = true;
                    }
                    else
                    {
                        userHasHitReturn = false;
                    }
                    
                    playerName = keyboard.text;
                }
            }
    }
	void KeyboardOpen()
	{
		// The guard keeps a touch held across several OnGUI calls from reopening the keyboard and
		// clearing the text each time.
		if(!isKeyboardOpen)
		{
        playerName = string.Empty;
		keyboard = TouchScreenKeyboard.Open (playerName);
		isKeyboardOpen = true;
		}
	}

    static string GetUniqueId()
    {
        // An empty stored value means there is no id yet; the new one is saved immediately so
        // later sessions reuse it.
        string uniqueId = PlayerPrefs.GetString("uniqueId");
        if(string.IsNullOrEmpty(uniqueId))
        {
            uniqueId = CreateUniqueID();
            PlayerPrefs.SetString("uniqueId", uniqueId);
            PlayerPrefs.Save();
        }
        return uniqueId;
    }

    static string CreateUniqueID()
    {
        System.Random random = new System.Random();

        System.DateTime epochStart = new System.DateTime(1970,1,1,8,0,0,System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;

        // Three dash-separated parts: whole seconds since the reference time as uppercase hex, a
        // random number below 1000000000 as hex, and the device identifier. For example, 255
        // seconds gives FF as the first part.
        string uniqueID = string.Format("{0:X}",Convert.ToInt32(timestamp))+"-"+string.Format("{0:X}",random.Next(1000000000))+"-"+SystemInfo.deviceUniqueIdentifier;

        return uniqueID;
    }

	IEnumerator CreateHighscoreEntry(string name, string points, string lvl)
	{
        string cryptkey = "YOUR_CRYPT_KEY";

		// The payload is newline-separated: a 0 field, then id, name, points and level. It is
		// encrypted as a whole before sending.
		string data = RC4.Encrypt(cryptkey, "0\n" + uniqueId + "\n" + name + "\n" + points + "\n" + lvl);
        // Hex-encoding the encrypted text keeps it usable inside the query string.
        string url = urlSetHighscore + "?data=" + StringToHex(data);
		Debug.Log("Name: "+name);
		Debug.Log("Points: "+points);
		Debug.Log("Lvl: "+lvl);
		WWW web = new WWW(url);

        yield return web;

		if(web.error != null)
		{
			Debug.LogError("schei??e");
		}
		else
		{
        Debug.Log("highscore result: " + web.text);
        // The locally stored score is removed only when the request reports no error.
        PlayerPrefs.DeleteKey("score");
        PlayerPrefs.Save();
		}

		// The table is reloaded whether or not the submission succeeded.
		StartCoroutine(GetHighscore());
	}
	
	IEnumerator PullRequest(string lvl, string pScore, string survivePercent)
	{

		// For levels "22" and "8", the submitted score is replaced by a fixed value before the
		// request is built.
		if(lvl == "22")
		{
			pScore=  "40000";
		}
		if(lvl == "8")
		{
			pScore = "10500";
		}

		string url = pullReqUrl + "?lvl=" + lvl + "&s=" + pScore + "&sp=" + survivePercent;
		Debug.Log("url:"+url);
		WWW web = new WWW(url);
        yield return web;
		Debug.Log("yield ended");
		if(web.error != null)
		{
			Debug.LogError("schei??e");
		}
		else
		{
			Debug.Log("highscore result: " + web.text);
		}

		// GetHighscoreForRanking requests this same URL again and parses that second reply.
		StartCoroutine(GetHighscoreForRanking(url));
	
	}

    string StringToHex(string text)
    {
        string output = string.Empty;
        foreach(char charValue in text)
		{
            // Each char becomes its code in hex without padding, so 'A' (65) gives 41 but a
            // newline (10) gives just A.
            output += string.Format("{0:X}", Convert.ToInt32(charValue));
		}
        return output;
    }

    IEnumerator GetHighscore()
    {
        // rand appends a random number to the query, so repeated requests use differing URLs.
        string url = highscoreUrl + "?section=0&id=" + uniqueId + "&rand=" + UnityEngine.Random.Range(0,1000000);
        WWW web = new WWW(url);
        
        yield return web;
        if(web.text.Length > 0 && web.error == null)
        {

            // Each line holds a name and a score separated by '\r', e.g. "Bob\r500". The loop
            // stops one short of the line count, which leaves the last array slot null.
            string[] entries = web.text.Split('\n');
            scores = new HighscoreEntry[entries.Length];
            for(int i = 0; i < scores.Length-1; i++)
            {
                
                string[] data = entries[i].Split('\r');
              
                HighscoreEntry hs = new HighscoreEntry();
                
                hs.name = data[0];
                hs.score = int.Parse(data[1]);
                scores[i] = hs;
            }
        }
    }

	/// <summary>
	/// Expects space-separated tokens and ignores the final two. The rest alternate score and rank:
	/// even indices fill rankingScore from the front, and odd indices (tracked by j) fill ranks
	/// from the back. For "500 3 400 4 a b" this gives rankingScore [500, 400] and ranks [4, 3].
	/// </summary>
	IEnumerator GetHighscoreForRanking(string url)
	{
		WWW web = new WWW(url);
        
        yield return web;

		Debug.Log("Highscore url: "+web.text);

		if(web.text.Length > 0 && web.error == null)
        {
           
			string[] entries = web.text.Split(" "[0]);
			Debug.Log("length: "+entries.Length);
			rankingScore = new int[(entries.Length-2)/2];
			Debug.Log("lengthRankingScore: "+rankingScore.Length);
			ranks = new int[rankingScore.Length];

			int j=1;
			int p = rankingScore.Length-1;
			int s = 0;

			for(int i =0;i<entries.Length-2;i++)
			{

				if(i == j)
				{
					string tmpRank = entries[j].Trim();
					j = j+2;
					ranks[p] = Convert.ToInt32(tmpRank);
					Debug.Log("rank["+p+"]: "+ranks[p]);
					p--;
				}
				else
				{
					string score = entries[i].Trim();
					rankingScore[s] = Convert.ToInt32(score);
					Debug.Log("rankingScore["+s+"]: "+rankingScore[s]);
					s++;
				}

			}
			// Set only after a successful parse; callers poll GetLoadingRanksRdy and clear it with
			// SetLoadingRankRdy.
			loadingRanksRdy = true;
		}
		else
			Debug.Log("ERROR");

	}

    private void OnGUI()
    {
        if(showHighscore)
        {

			// All drawing goes through the scaled matrix, so the rectangles from InitializeRects,
			// laid out in scaled screen units, fit the real screen.
			GUI.matrix = UIManager.fontScaleMatrix;
			
			if(nameEntryOpen)
			{
				DrawNameEntryWindow();
			}
			else
			{
        	    DrawHighscoreEntry();
				if(GUI.Button(homeButtonRect, "",OptionsScript.worldSkin.customStyles[12]))
				{
					SaveManager.DeleteSave();
					Application.LoadLevel("mainmenu");
				}
			}
				
				
			// This early return also skips the GUI.matrix reset below while scores has not
			// arrived.
			if(scores == null)
			{
				Debug.Log("score == null");
				return;
			}
			GUI.matrix = Matrix4x4.identity;
			
        }
    }
	
    /// <summary>
    /// Called only from Start when showHighscore is set. The name box is 500 by 200, centred
    /// horizontally with its top 150 above the middle; the label and field take 40% and 20% of its
    /// height, and the 96-pixel buttons sit just below it. The table window is 800 by 630, with the
    /// home button under its bottom edge.
    /// </summary>
    private void InitializeRects() 
	{
		//nameEntry
		nameEntryBackgroundRect = new Rect(UIManager.scaledScreenWidth*0.5f-250,UIManager.scaledScreenHeight*0.5f-150,500,200);
		nameEntryLabelRect = new Rect(nameEntryBackgroundRect.x+nameEntryBackgroundRect.width*0.1f,nameEntryBackgroundRect.y+nameEntryBackgroundRect.height*0.1f, nameEntryBackgroundRect.width*0.8f, nameEntryBackgroundRect.height*0.4f);
		nameEntryRect = new Rect(nameEntryBackgroundRect.x+nameEntryBackgroundRect.width*0.1f,nameEntryLabelRect.yMax, nameEntryBackgroundRect.width*0.8f, nameEntryBackgroundRect.height*0.2f);
		saveButtonRect = new Rect(nameEntryBackgroundRect.xMax-nameEntryBackgroundRect.width*0.1f-96,nameEntryBackgroundRect.yMax,96,96);
		declineButtonRect = new Rect(nameEntryBackgroundRect.x+nameEntryBackgroundRect.width*0.1f,nameEntryBackgroundRect.yMax,96,96);
		
		//Highscore
		highscoreWindowBackgroundRect = new Rect(UIManager.scaledScreenWidth*0.5f-400,UIManager.scaledScreenHeight*0.05f,800,630);
		highscoreLabelRect = new Rect(highscoreWindowBackgroundRect.x+highscoreWindowBackgroundRect.width*0.25f,highscoreWindowBackgroundRect.y+highscoreWindowBackgroundRect.height*0.05f, highscoreWindowBackgroundRect.width*0.5f, highscoreWindowBackgroundRect.height*0.1f);
		highscoreHelperRect = new Rect(highscoreWindowBackgroundRect.x+highscoreWindowBackgroundRect.width*0.1f, highscoreLabelRect.yMax, highscoreWindowBackgroundRect.width*0.8f, highscoreWindowBackgroundRect.height*0.75f);
		homeButtonRect = new Rect(highscoreWindowBackgroundRect.x+highscoreWindowBackgroundRect.width*0.5f-48, highscoreWindowBackgroundRect.yMax, 96, 96);
		
		debugRect = new Rect(nameEntryBackgroundRect.x+nameEntryBackgroundRect.width*0.1f,nameEntryLabelRect.yMin-200, nameEntryBackgroundRect.width*0.8f, nameEntryBackgroundRect.height*0.2f);
    }

   private void DrawNameEntryWindow()
    {
		GUI.skin = OptionsScript.worldSkin;
		
		GUI.Box(nameEntryBackgroundRect, "",OptionsScript.worldSkin.customStyles[33]);
		GUI.Box(nameEntryLabelRect, LocaManager.GetString("Misc.EnterName"),GUI.skin.label);
		if (Input.touchCount > 0)
		{
			// Event.current.mousePosition is tested while any touch is down, so touching the box
			// opens the keyboard until a score has been submitted.
			if(nameEntryBackgroundRect.Contains(Event.current.mousePosition) || nameEntryLabelRect.Contains(Event.current.mousePosition))
			{
				debugString="Touched Name Entry Rect";
				Debug.Log("Save Button rect... or nameEntry rect pressed");
					if(!scoreSubmitted)
					{	
						Debug.Log("open keyboard");
						KeyboardOpen();
					}
			}
			
			if(homeButtonRect.Contains(Event.current.mousePosition))
			{
				debugString="Touched Home Button";
				isKeyboardOpen = false;
			}
			
		}
		
			if(showTextfield)
			{
				// Once return has been pressed, the typed name is no longer drawn in the field.
				if(!userHasHitReturn)
				{
					Debug.Log("playerName: "+playerName);
					GUI.Label(nameEntryRect, playerName,OptionsScript.worldSkin.customStyles[34]);
				}
			}
			else
			{
				GUI.Box(nameEntryRect,LocaManager.GetString("Highscore.LowScore"));
			}
			
			if(Input.GetKey("return") || userHasHitReturn)
			{
				Debug.Log("hit return");
				
				// A name counts only if BadWordFilter accepts it and it is not empty; the filtered
				// name is kept in checkedName for submission.
				if(BadWordFilter.CheckNameBool(playerName).nameOk && playerName != string.Empty)
				{
					Debug.Log(BadWordFilter.CheckNameBool(playerName).name+" "+PlayerPrefs.GetInt("score"));
					checkedName = BadWordFilter.CheckNameBool(playerName).name;
					validName = true;
					userHasHitReturn = false;
					
				}
				else
				{
					GUI.Label(nameEntryRect, LocaManager.GetString("Highscore.InvalidName"),OptionsScript.worldSkin.customStyles[34]);
				}
			}
			
			if(GUI.Button(saveButtonRect, "",OptionsScript.worldSkin.customStyles[13]))
			{
				if(validName)
				{
				// Score and level come from PlayerPrefs rather than the running game, and closing
				// the entry switches OnGUI to the table.
				StartCoroutine(CreateHighscoreEntry(checkedName, PlayerPrefs.GetInt("score").ToString(),PlayerPrefs.GetInt("level").ToString()));
				nameEntryOpen = false;
				scoreSubmitted = true;
				}
			}
		
		if(GUI.Button(declineButtonRect, "",OptionsScript.worldSkin.customStyles[28]))
		{
			// Declining discards the save and returns to the main menu without submitting.
			SaveManager.DeleteSave();
			isKeyboardOpen = false;
			Application.LoadLevel("mainmenu");
		}
		
	}
	
    private void DrawHighscoreEntry()
    {
      
		GUI.Box(highscoreWindowBackgroundRect,"",OptionsScript.worldSkin.customStyles[35]);
		GUI.Box(highscoreLabelRect,LocaManager.GetString("Misc.Highscore"),OptionsScript.worldSkin.label);

		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				// Dragging a finger scrolls the list by half the finger's movement.
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y * 0.5f;
			}
		}
		
		// The content height uses i left over from the previous frame's loop, at 35 pixels per
		// row.
		scrollPosition = GUI.BeginScrollView(new Rect(highscoreHelperRect.x,highscoreHelperRect.y,highscoreHelperRect.width+25,highscoreHelperRect.height),scrollPosition,new Rect(highscoreHelperRect.x,highscoreHelperRect.y,highscoreHelperRect.width,35*i),false,true);
        
        if(scores == null)
        {
            // At most 100 rows are drawn; otherwise one fewer than the array length, matching the
            // slot GetHighscore leaves empty.
            topHundred = 0;
        }
        else if(scores.Length > 100)
        {
            topHundred = 100;
        }
        else
        {
            topHundred = scores.Length-1;
        }

        for(i = 0; i < topHundred; i++)
        {
            HighscoreEntry score = scores[i];
            int nr = i+1;
            // Each row sits 35 pixels below the previous one and is 30 tall, split into rank, name
            // and points columns.
            highscoreCounterRect = new Rect(highscoreHelperRect.x,highscoreHelperRect.y+35*i, highscoreHelperRect.width*0.1f, 30);
            highscoreNameRect = new Rect(highscoreCounterRect.xMax+highscoreWindowBackgroundRect.width*0.03f, highscoreHelperRect.y+35*i, highscoreHelperRect.width*0.47f, 30);
            highscorePointsRect = new Rect(highscoreNameRect.xMax+highscoreWindowBackgroundRect.width*0.03f, highscoreHelperRect.y+35*i, highscoreHelperRect.width*0.30f, 30);
            GUI.Box(highscoreCounterRect, nr.ToString(),OptionsScript.worldSkin.customStyles[36]);
            GUI.Box(highscoreNameRect, score.name,OptionsScript.worldSkin.customStyles[36]);
            GUI.Box(highscorePointsRect, score.score.ToString(),OptionsScript.worldSkin.customStyles[36]);
        }
			GUI.EndScrollView();
    }
    
	public void GetHighscoreTable(string lv, string playerScore, string survivePerc)
	{
		Debug.Log("In GetHighscoreTable("+lv+")");
		// Public entry point for the ranking request; the results arrive later through the static
		// arrays.
		StartCoroutine(PullRequest(lv, playerScore, survivePerc));
	}
	
	public bool GetLoadingRanksRdy()
	{
		return loadingRanksRdy;
	}
	
	public void SetLoadingRankRdy(bool status)
	{
		loadingRanksRdy=status;
	}
}

/*
 * Moves one invader as part of a formation that sweeps sideways, drops a row at a wall and
 * reverses, optionally adding a wave or circular motion around a drifting origin. Direction,
 * descent state and speed are static, so all invaders share them and one invader reaching a wall
 * turns the whole formation. FixedUpdate drives the motion, OnTriggerEnter handles player shots
 * and kill scoring, and OnGUI draws a health bar or number above the invader.
 */
using UnityEngine;

public class InvaderBehaviour : MonoBehaviour {

	//Behaviour
	public bool wave = false;
	public float amplitude = 0;
	public float frequency = 0;
	public bool circular = false;
	
	public float circulationSpeed = 1;
	public float radius = 2;
	
	public float linespacing = 1;
	public bool clockwise = false;
	
	PlayerShotManager shotManager;
	GameManager gameManager;
	
	public static bool isRight = false;
	public static bool isDescending = false;
	
	public GUIStyle hpBarsStyle;
	
	public static bool hpBars = false;
	GameObject shotReturn;
	GameObject shieldChild;
	
	Vector3 YMovementVector = Vector3.zero;
	Vector3 descentStart = Vector3.zero;

	public int lifes;
	public GameObject explosion;
	
	public int scoreValue;
	
	Vector3 origin;
	float angle;
	
	/// <summary>
	/// Shared by every invader. Each Start reloads it from GameManager and each kill adds the
	/// speed-up factor, so the formation speeds up as it thins.
	/// </summary>
	private static float movementSpeed;
	
	public Texture2D hpBarTexture;
	
	private bool shield;
	public static int hitShotCounter;
	
	public AudioClip shieldExplosionSound;
	public AudioClip invaderExplosionSound;
	
	private bool shieldGotHit;
	private bool isPlaying;

	void Start()
	{
		shield = GetShieldStatus();
		
		// Only an invader given a shield through SetShieldStatus before Start has its collider
		// turned off, so shots pass through it.
		if(shield)
			this.gameObject.GetComponent<BoxCollider>().enabled = false;
		
		gameObject.AddComponent<AudioSource>();
		shotManager = (PlayerShotManager)FindObjectOfType(typeof(PlayerShotManager));
		gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
		movementSpeed = gameManager.GetInvaderSpeed();
		YMovementVector = new Vector3(0,movementSpeed,0);
		isDescending=false;
		// origin is the centre that wave and circular motion move around; it drifts sideways in
		// place of the transform.
		origin= new Vector3(transform.position.x,transform.position.y, transform.position.z);
	}

	void MoveLeft()
	{
		transform.Translate(new Vector3(-movementSpeed*Time.fixedDeltaTime,0,0), Space.World);
	}
	
	void MoveRight()
	{
		transform.Translate(new Vector3(movementSpeed*Time.fixedDeltaTime,0,0), Space.World);
	
	}
	void WaveMovement()
	{
		
		// Height ping-pongs between origin.y and origin.y+amplitude at a rate set by frequency.
		transform.position = new Vector3(origin.x, origin.y + Mathf.PingPong(Time.fixedTime * frequency, amplitude), origin.z);
		if(isRight)
		{
			origin+=new Vector3(movementSpeed*Time.fixedDeltaTime,0,0);
		}
		else
		{
			origin-=new Vector3(movementSpeed*Time.fixedDeltaTime,0,0);
		}
	}
	
	void CircularRotation()
	{
		// angle is in degrees and changes by circulationSpeed every fixed step, so the invader
		// circles origin at radius.
		float angleRAD = angle * Mathf.Deg2Rad;
		transform.position = new Vector3(origin.x+ radius*Mathf.Cos(angleRAD),origin.y+radius*Mathf.Sin(angleRAD), origin.z);
		if(clockwise)
		{
			angle+=circulationSpeed;
		}
		else
		{
			angle-=circulationSpeed;
		}
		
		if(isRight)
		{
			origin+=new Vector3(movementSpeed*Time.fixedDeltaTime,0,0);
		}
		else
		{
			origin-=new Vector3(movementSpeed*Time.fixedDeltaTime,0,0);
		}
	}
	
	void FixedUpdate()
	{
		YMovementVector = new Vector3(0,movementSpeed,0);
		
		audio.volume = AudioListener.volume;
		if(!GameManager.gamePaused)
		{
			if(wave)
			{
				WaveMovement();
			}
			
			else if(circular)
			{
				CircularRotation();
			}

			if(!isDescending)
			{
				// Each invader keeps its own start of the next descent; only the one at the wall turns the row.
				descentStart = (circular || wave) ? origin : transform.position;
				if(isRight)
				{
					MoveRight();
				}
				else
				{
					MoveLeft();
				}
				
				bool leftWall = transform.position.x <= Boundaries.left+transform.localScale.x/2;
				bool rightWall = transform.position.x >= Boundaries.right-transform.localScale.x/2;
				
				bool leftCircWall = false;
				bool rightCircWall = false;

				
				if(circular)
				{
					// A circling invader turns when its orbit, padded to 1.1 times the radius,
					// would touch a wall.
					leftCircWall = origin.x-radius*1.1f <= Boundaries.left;
					rightCircWall = origin.x+radius*1.1f >= Boundaries.right;
				}
				else
				{
					leftCircWall = origin.x <= Boundaries.left;
					rightCircWall = origin.x >= Boundaries.right;
				}
					
				if(circular || wave)
				{
					if(leftCircWall || rightCircWall)
					{
						isRight=!isRight;
						isDescending=true;
					}
				}
				else if(leftWall || rightWall)
				{
					isRight=!isRight;
					isDescending=true;
				}
			}
			else
			{
				if(circular || wave)
				{
					// Descent stops once the reference point is within 0.0001 of one linespacing
					// below descentStart: with descentStart.y 5 and linespacing 1, it stops at
					// about 4.
					if(origin.y - (descentStart.y-linespacing) < 0.0001f)
					{
						isDescending=false;
					}
					else
					{
						origin-=YMovementVector*Time.fixedDeltaTime;
					}
				}
				else
				{
					if(transform.position.y-(descentStart.y-linespacing) < 0.0001f)
					{
						isDescending=false;
					}
					else
					{
						transform.position-=YMovementVector*Time.fixedDeltaTime;
					}
				}
			}

			// The bottom limit adds one and a half invader heights plus GameManager's fake border.
			// Destroy(this) removes only this component, not the GameObject.
			if(transform.position.y <= Boundaries.bottom+transform.localScale.y+transform.localScale.y/2+gameManager.GetFakeBorder())
			{
				gameManager.GameOver();
				Destroy(this);
			}
		}
		
		// isPlaying limits the shield sound to a single play per invader.
		if(shieldGotHit && !isPlaying)
		{
			isPlaying = true;
			gameObject.AddComponent<AudioSource>();
			gameObject.GetComponent<AudioSource>().volume = AudioListener.volume;
			gameObject.GetComponent<AudioSource>().PlayOneShot(shieldExplosionSound);
		}
	}
	
	
    public void SetShieldStatus(bool shieldStatus)
    {
        shield = shieldStatus;
    }

	public void ShieldGotHit(bool extShieldGotHit)
	{
		shieldGotHit = extShieldGotHit;
	}

    
    public bool GetShieldStatus()
    {
        return shield;
    }
	
	public Vector3 GetInvaderPosition()
	{
		return transform.position;
	}
	
	public int GetInvaderLifes()
	{
		return lifes;
	}
	
	public void SetInvaderLifes(int invaderLifes)
	{
		lifes = invaderLifes;
	}
	
	void OnGUI()
	{
		Vector3 invaderPos = Camera.main.WorldToScreenPoint(transform.position);
		Vector2 pos = GUIUtility.ScreenToGUIPoint(invaderPos);
		
		float pixelsPerLifes = 5;
		
		if(OptionsScript.hpDisplaySwitch > 0)
		{
			if(OptionsScript.hpDisplaySwitch == 1)
			{
				// Mode 1 draws a bar of 5 pixels per life centred over the invader, so 4 lives
				// give 20 pixels. The y is flipped because GUI coordinates grow downward.
				Rect textureRect = new Rect(pos.x-lifes*pixelsPerLifes/2, Screen.height-pos.y-50,lifes*pixelsPerLifes ,5);
				GUI.DrawTexture(textureRect,hpBarTexture,ScaleMode.StretchToFill);
			}
			if(OptionsScript.hpDisplaySwitch == 2)
			{
				Rect textRect = new Rect(pos.x, Screen.height-pos.y-50,50, 32);
				GUI.skin.label.fontSize = 20;
				GUI.skin.label.fontStyle = FontStyle.Bold;
				GUI.Label(textRect,lifes.ToString());
			}
		}
	}

	void OnTriggerEnter(Collider shot)
	{
		// Only Player-tagged colliders count, and never while the shield is up.
		if (shot.tag == "Player" && shield == false) 
		{
			Debug.Log(this.gameObject.name);

			lifes -= 1;
			// The shot is passed to the shot manager on every hit, not only the killing one.
			shotManager.ShotSetter(shot.gameObject);
			if (lifes <= 0) 
			{
				hitShotCounter++;
				GameObject expl = (GameObject)Instantiate(explosion);
				expl.GetComponent<AudioSource>().volume = AudioListener.volume;
				expl.GetComponent<AudioSource>().PlayOneShot(invaderExplosionSound);
				expl.transform.position = this.transform.position;
				// A kill reports score, lowers the shared enemy count and speeds up the remaining
				// invaders before the GameObject is destroyed.
				gameManager.SetInvaderScore(scoreValue);
				gameManager.SetScore(scoreValue);
				GameManager.enemyCount--;
				movementSpeed+=gameManager.GetSpeedUpFactor();
				Destroy(this.gameObject);
			} 
		}
	}
}

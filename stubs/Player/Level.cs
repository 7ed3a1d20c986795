// Stand-in for the editor-made level scenes 1-21, built in code from the game's own components
// with blank placeholder art. BuildLevelBase makes the parts every level shares (the boss level 22
// too): the manager object, tank, boundaries, camera with its view markers, UI and prefabs.
// Level adds the block invaders, bunkers and the UFO with the weapons of its level.
using System;
using UnityEngine;

public static partial class Scenes
{
	// The objects of a level that the scripts and the other scene builders reach.
	public class LevelParts
	{
		public GameObject manager, player;
		public GameManager game;
		public GameObject explosion, bombExplosion; // prefabs
	}

	// Scene 11's mid-boss, added to its level by Boss.cs.
	static partial void MidBoss(LevelParts parts);

	private static void Level(int index)
	{
		LevelParts parts = BuildLevelBase();
		Invaders(parts, index);
		Bunkers();
		Ufo(parts, index);
		if (index == 11) MidBoss(parts);
	}

	internal static GameObject Prefab(GameObject go) { return Engine.MakePrefab(go); }

	internal static BoxCollider Box(GameObject go, bool trigger, float x = 1f, float y = 1f)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = trigger;
		box.size = new Vector3(x, y, 1f);
		return box;
	}

	// A particle effect that removes its object once it has played.
	internal static GameObject Particle(string name, float duration)
	{
		GameObject go = Visible(Obj(name));
		go.AddComponent<ParticleSystem>().duration = duration;
		go.AddComponent<ParticleOneShot>();
		return go;
	}

	private static GameObject Child(string name, Transform parent, float y = 0f)
	{
		return Obj(name, "Untagged", new Vector3(0, y, 0), Vector3.one, parent);
	}

	private static GUIStyle Style(string texture)
	{
		GUIStyle style = new GUIStyle();
		style.normal.background = Tex(texture);
		return style;
	}

	internal static LevelParts BuildLevelBase()
	{
		LevelParts parts = new LevelParts();
		parts.explosion = Particle("explosion", 0.5f);
		Audio(parts.explosion);
		Prefab(parts.explosion);
		parts.bombExplosion = Visible(Obj("bomb_explosion", "EnemyWeapon", Vector3.zero, Vector3.one * 0.1f));
		Box(parts.bombExplosion, true, 2f, 2f);
		parts.bombExplosion.AddComponent<ClusterBombBehaviour>();
		Prefab(parts.bombExplosion);

		MainCamera();
		GameObject rig = Obj("CameraRig");
		rig.AddComponent<CameraScript>();
		Obj("GameView", "GameView", new Vector3(0, 0, -10), Vector3.one, rig.transform);
		Obj("BriefingView", "BriefingView", new Vector3(0, 30, -10), Vector3.one, rig.transform);
		Visible(Obj("briefing_screen", "Untagged", new Vector3(0, 32, 0), new Vector3(8, 4, 1)))
			.AddComponent<GifAnimator>().pictureArray = new[] { Tex("screen_0"), Tex("screen_1") };
		UI();
		Boundaries bounds = Obj("Boundaries").AddComponent<Boundaries>();
		bounds.width = 10f;
		bounds.height = 7.5f;
		Obj("InvaderBounds").AddComponent<TestMovement>();
		Box(Visible(Obj("ground", "Obstacle", new Vector3(0, -7.25f, 0), new Vector3(20, 0.5f, 1))), false);

		parts.player = Tank(parts);
		parts.manager = Manager(parts);
		parts.game = parts.manager.GetComponent<GameManager>();
		return parts;
	}

	// The tank: children 0 smoke, 1 energy-ball holder, 2 the electro ghost, 3 the turret.
	private static GameObject Tank(LevelParts parts)
	{
		GameObject tank = Visible(Obj("player", "Player", new Vector3(0, -6.3f, 0), Vector3.one));
		Child("smoke", tank.transform).AddComponent<ParticleSystem>();
		GameObject holder = Child("energy_ball_holder", tank.transform, 0.6f);
		Visible(Child("energy_ball", holder.transform));
		Visible(Child("tank_ghost_01", tank.transform));
		Visible(Child("turret", tank.transform, 0.4f));
		tank.AddComponent<Animation>();
		Audio(tank);
		tank.AddComponent<MeshCollider>().isTrigger = true;
		PlayerBehaviour behaviour = tank.AddComponent<PlayerBehaviour>();
		behaviour.engineSound = Clip("tank_engine");
		behaviour.sound_Shoot = Clip("tank_shot");
		behaviour.explosionSound = Clip("tank_explosion");
		behaviour.electricTankClip = Clip("tank_electric");
		behaviour.explosion = parts.explosion;
		behaviour.lifeIconExplosion = Prefab(Particle("life_icon_explosion", 1f));
		behaviour.gradientStyleLeft = Style("gradient_left");
		behaviour.gradientStyleRight = Style("gradient_right");
		behaviour.gradientBottomUp = Style("gradient_bottom_up");
		return tank;
	}

	// The manager object, tagged ManagerObject: audio source 0 is the music (and the story's
	// typewriter), the last one the options' clicks.
	private static GameObject Manager(LevelParts parts)
	{
		GameObject go = Obj("GameManager", "ManagerObject");
		Audio(go, Clip("game_loop")).loop = true;
		Audio(go);
		// The story comes first, so its Update pauses the game on a level's first frame before the
		// manager's spawn timers (which run on Time.time since the start) are looked at.
		StoryStateMachine story = go.AddComponent<StoryStateMachine>();
		GameManager game = go.AddComponent<GameManager>();
		game.gfx_white = Tex("white");
		game.gfx_tutorial = Tex("tutorial");
		game.gameLoopSound = Clip("game_loop");
		game.audioFirework = Clip("firework");
		game.audioScoreSound = Clip("score");
		GameObject icons = Obj("lifeIcons", "Untagged", new Vector3(-12, 8.5f, 0), Vector3.one);
		for (int i = 0; i < 3; i++) Visible(Obj("life_icon_" + i, "Untagged", new Vector3(i, 0, 0), Vector3.one, icons.transform));
		game.lifeIcons = Prefab(icons);
		game.firework = Prefab(Particle("firework", 1.5f));
		game.playerMovementSpeed = 6f;
		game.shootSpeed = 12;
		game.shotTimer = 0.25f;
		game.startUpTime = 4f;
		game.fakeBorder = 1f;
		game.spawnUFO = false; // the levels' UFO comes with Ufo(); the boss level has none
		Options(go);

		story.blackFullScreen = Tex("black");
		story.gameScreens = new[] { Tex("advert_0"), Tex("advert_1") };
		story.gfx_countdown = Tex("countdown");
		story.gfx_portaits = Tex("portraits");
		story.gfx_beatenGeneral = Tex("beaten_general");
		story.typeWriterButtonSound = Clip("typewriter");
		story.typeWriterButtonSound2 = Clip("typewriter_short");
		story.commandoBgClip = Clip("commando");
		story.countdown = Clip("countdown");
		story.advertisingLinks = new[] { "market://details?id=example.game.one", "itms-apps://example.game.one",
			"market://details?id=example.game.two", "itms-apps://example.game.two" };

		GameObject shot = Visible(Obj("shot", "Player", Vector3.zero, new Vector3(0.15f, 0.5f, 1)));
		Box(shot, true);
		go.AddComponent<PlayerShotManager>().shotPrefab = Prefab(shot);
		GameObject enemyShot = Visible(Obj("invader_shot", "EnemyWeapon", Vector3.zero, new Vector3(0.15f, 0.5f, 1)));
		Box(enemyShot, false);
		enemyShot.AddComponent<InvaderShot>().smallTileParticle = Prefab(Particle("tile_particle", 0.5f));
		go.AddComponent<InvaderShotManager>().shotPrefab = Prefab(enemyShot);
		go.AddComponent<Highscore>();
		go.AddComponent<Gestures>();
		go.AddComponent<TellyCornerScript>().gfx_tellycorners = Tex("tellycorners");
		return go;
	}

	// Rows of block invaders; from level 2 every other one in the top row wears a shield.
	private static void Invaders(LevelParts parts, int index)
	{
		int columns = Math.Min(5 + (index - 1) / 4, 9), rows = Math.Min(2 + (index - 1) / 5, 5);
		GameObject hit = Prefab(Particle("invader_hit", 0.3f));
		GameObject health = Obj("Health");
		health.AddComponent<ParticleSystem>();
		Prefab(Visible(health));
		GameObject shieldExplosion = Prefab(Particle("shield_explosion", 0.5f));
		Texture2D hpBar = Tex("hp_bar");
		AudioClip explosionSound = Clip("invader_explosion"), shieldSound = Clip("shield_explosion");
		GameManager game = parts.game;
		game.invaderSpeed = 2f + 0.15f * index;
		game.speedUpFactor = 0.05f;
		game.invaderShotTimer = Math.Max(0.5f, 3f - 0.125f * index);
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < columns; c++)
			{
				Vector3 at = new Vector3((c - (columns - 1) / 2f) * 1.6f, 5.5f - r * 1.2f, 0);
				GameObject invader = Visible(Obj("invader_" + r + "_" + c, "Alien", at, new Vector3(0.9f, 0.7f, 1)));
				Box(invader, false);
				BlockInvaderBehaviour b = invader.AddComponent<BlockInvaderBehaviour>();
				b.id = r * columns + c;
				b.lifes = r == 0 ? Math.Min(1 + index / 3, 4) : 1;
				b.scoreValue = 50 + 25 * (rows - 1 - r);
				b.linespacing = 0.5f;
				b.scaleSpeed = 5f;
				b.scaleFactor = 0.3f;
				b.hitParticleInvader = hit;
				b.healParticle = health;
				b.explosion = parts.explosion;
				b.shieldExplosion = shieldExplosion;
				b.invaderExplosionSound = explosionSound;
				b.shieldExplosionSound = shieldSound;
				b.hpBarTexture = hpBar;
				if (index >= 2 && r == 0 && c % 2 == 1)
				{
					GameObject shield = Visible(Obj("shield", "Shield", Vector3.zero, new Vector3(1.3f, 1.3f, 1), invader.transform));
					Box(shield, true);
					shield.AddComponent<ShieldScript>().shieldStrength = 2 + index / 8;
				}
			}
		}
	}

	// Four bunkers of six tiles; each tile goes on the first touch. Its solid box beside the trigger
	// gives an invader shot the collision that leaves a tile particle.
	private static void Bunkers()
	{
		for (int b = 0; b < 4; b++)
		{
			for (int i = 0; i < 6; i++)
			{
				Vector3 at = new Vector3(-6 + 4 * b + (i % 3 - 1) * 0.55f, -4 + i / 3 * 0.55f, 0);
				GameObject tile = Visible(Obj("bunker_" + b + "_" + i, "Bunker", at, new Vector3(0.5f, 0.5f, 1)));
				Box(tile, true);
				Box(tile, false);
				tile.AddComponent<Bunker>();
			}
		}
	}

	// Levels 1-4 each arm the UFO with one weapon, from level 5 with all four and the kamikaze.
	private static void Ufo(LevelParts parts, int index)
	{
		GameManager game = parts.game;
		game.UFOBombs = index == 1 || index >= 5;
		game.UFODeathray = index == 2 || index >= 5;
		game.UFOHeal = index == 3 || index >= 5;
		game.UFOSmoke = index == 4 || index >= 5;
		game.spawnUFO = true;
		game.UFOspawnTime = 12f;

		GameObject ufo = Visible(Obj("ufo", "BombWeapon"));
		Box(ufo, true, 1.6f, 0.6f);
		UfoBehaviour behaviour = ufo.AddComponent<UfoBehaviour>();
		behaviour.explosion = parts.explosion;
		behaviour.deathRay = DeathRay();
		behaviour.healBeam = HealBeam();
		behaviour.bombs = ClusterBombs(parts);
		behaviour.smoke = ElectroBomb();
		game.Ufo = Prefab(ufo);

		game.spawnKamikazeInvader = index >= 5;
		game.kamikazeSpawnTime = 10f;
		GameObject kamikaze = Visible(Obj("kamikaze_invader"));
		Box(kamikaze, true, 1f, 0.8f);
		Rigidbody body = kamikaze.AddComponent<Rigidbody>();
		body.useGravity = false;
		kamikaze.AddComponent<KamikazeInvader>().explosion = parts.bombExplosion;
		game.kamikazeInvader = Prefab(kamikaze);
	}

	// The ray's parent holds the flash (0) and smoke (1) particles; the ray fires ufo_weapon_01.
	private static GameObject DeathRay()
	{
		GameObject root = Obj("DeathRay");
		GameObject flash = Child("flash", root.transform);
		flash.AddComponent<ParticleSystem>();
		flash.SetActive(false);
		Child("smoke", root.transform).AddComponent<ParticleSystem>();
		GameObject ray = Child("ray", root.transform);
		Audio(ray, Clip("death_ray"));
		ray.AddComponent<DeathRayBehaviour>().chargeParticle = Prefab(Particle("charge", 0.4f));
		Visible(Child("particle_flash", ray.transform));
		GameObject beam = Visible(Obj("ufo_weapon_01", "EnemyWeapon", Vector3.zero, Vector3.one, ray.transform));
		Box(beam, true, 0.5f, 14f).center = new Vector3(0, -7f, 0);
		return Prefab(root);
	}

	private static GameObject HealBeam()
	{
		HealBeamScript heal = Obj("HealBeam").AddComponent<HealBeamScript>();
		heal.healthParticle = Prefab(Particle("heal_particle", 1f));
		heal.healthRay = Prefab(Visible(Obj("heal_ray")));
		GameObject start = Visible(Obj("heal_spark"));
		start.AddComponent<ParticleSystem>();
		heal.startParticle = Prefab(start);
		return Prefab(heal.gameObject);
	}

	// Three bombs (tag Bomb) and three cows (tag Cow); only one kind stays, by the boss-killed save.
	private static GameObject ClusterBombs(LevelParts parts)
	{
		GameObject root = Obj("ClusterBombs", "UfoBombs");
		root.AddComponent<SetParentTransform>();
		GameObject hint = Visible(Obj("bomb_marker", "BombHint"));
		hint.AddComponent<SetParentTransform>();
		Prefab(hint);
		GameObject bunkerExplosion = Prefab(Particle("bunker_explosion", 1f));
		foreach (string kind in new[] { "Bomb", "Cow" })
		{
			for (int i = 0; i < 3; i++)
			{
				GameObject bomb = Visible(Obj(kind.ToLower() + "_" + i, kind, new Vector3((i - 1) * 0.4f, 0, 0), Vector3.one, root.transform));
				Visible(Child("radius", bomb.transform));
				Box(bomb, true, 0.4f, 0.4f);
				Falling(bomb);
				ClusterBombCreation c = bomb.AddComponent<ClusterBombCreation>();
				c.uniqueID = i;
				c.bombHint = hint;
				c.explosionRadius = parts.bombExplosion;
				c.bunkerExplosion = bunkerExplosion;
				c.fallingBombSFX = Clip("falling_bomb");
				c.fallingCowSFX = Clip("falling_cow");
			}
		}
		return Prefab(root);
	}

	// Dropped bombs are pushed down by the scripts' own force; the mass makes them land near the
	// tank in the fall time the scripts compute.
	private static void Falling(GameObject go)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		body.mass = 1.15f;
	}

	private static GameObject ElectroBomb()
	{
		GameObject root = Obj("ElectroBomb", "UfoElectroBombs");
		root.AddComponent<SetParentTransform>();
		GameObject bomb = Visible(Child("electro_bomb", root.transform));
		Box(bomb, true, 0.5f, 0.5f);
		Falling(bomb);
		GameObject field = Visible(Obj("BombSphere", "Untagged", Vector3.zero, Vector3.one * 0.1f));
		Box(field, true, 4f, 2f);
		field.AddComponent<ElectorBombBehaviour>();
		bomb.AddComponent<ElectorBombCreation>().electroFence = Prefab(field);
		return Prefab(root);
	}
}

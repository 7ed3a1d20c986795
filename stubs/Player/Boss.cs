// Stand-in for the boss scenes: level 22 (the RootBossBehaviour boss with its eyes, health beam,
// cascade and travel triggers, and wave and circular invaders) and the BossBehaviour mid-boss that
// scene 11 adds to its level layout. Built on the level base of Level.cs.
using UnityEngine;

public static partial class Scenes
{
	// A child placed and sized in world units under a scaled parent.
	private static GameObject Part(string name, string tag, Transform parent, Vector3 offset, Vector3 size)
	{
		Vector3 s = parent.lossyScale;
		GameObject go = Obj(name, tag, parent);
		go.transform.localPosition = new Vector3(offset.x / s.x, offset.y / s.y, offset.z / s.z);
		go.transform.localScale = new Vector3(size.x / s.x, size.y / s.y, size.z / s.z);
		return go;
	}

	// An enemy shot prefab: a solid box tagged EnemyWeapon.
	private static T EnemyShot<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Visible(Obj(name, "EnemyWeapon", Vector3.zero, new Vector3(0.2f, 0.5f, 1f)));
		Box(go, false);
		T script = go.AddComponent<T>();
		Prefab(go);
		return script;
	}

	private static void BossLevel()
	{
		LevelParts parts = BuildLevelBase();
		GameManager game = parts.game;
		// 0.5 units per second, 0.5 more with each kill; rows 0.6 units apart.
		game.invaderSpeed = 0.5f;
		game.speedUpFactor = 0.5f;

		GameObject boss = Visible(Obj("boss_invader_01", "Alien", new Vector3(0, 5f, 0), new Vector3(5f, 2f, 1f)));
		Box(boss, true);
		boss.AddComponent<Animation>();
		RootBossBehaviour root = boss.AddComponent<RootBossBehaviour>();
		root.movementSpeed = 3f;
		root.fireRate = 0.6f;
		root.shotIntervall = 6;
		root.interjectShootingIntervallFor = 1.5f;
		root.cascadeShootingIntervall = new[] { 3, 6 };
		root.interjectCascadeShooting = 1f;
		root.normalShot = EnemyShot<ShotBehaviour>("boss_shot").gameObject;
		root.cascadeShot = EnemyShot<ShotBehaviour>("boss_cascade_shot").gameObject;
		root.bossGetsHittedParticle = Prefab(Particle("boss_hit", 0.3f));
		root.particleExplosion = Prefab(Particle("boss_explosion", 1f));
		root.destroyParticleCount = 3;
		Box(Part("boss_cascade_collider", "Cascade", boss.transform, Vector3.zero, new Vector3(0.5f, 0.5f, 1f)), false);
		// Eyes along the lower edge, their boxes reaching below the boss's box (a shot ends in it);
		// the last entry, the mouth, sits under the main eye (ID 2).
		string[] eyes = { "boss_eye_left", "boss_eye_right", "boss_eye_main", "boss_mouth" };
		float[] x = { -1.75f, 1.75f, 0f, 0f }, y = { -1f, -1f, -0.9f, -1.5f };
		int[] life = { 2, 2, 3, 2 };
		for (int i = 0; i < eyes.Length; i++)
		{
			Settings eye = new Settings { ID = i, life = life[i] };
			eye.eye = Visible(Part(eyes[i], "Untagged", boss.transform, new Vector3(x[i], y[i], 0), new Vector3(1f, 0.5f, 1f)));
			eye.eyeCollider = Part(eyes[i] + "_collider", "Untagged", boss.transform, new Vector3(x[i], y[i], 0), new Vector3(1.4f, 0.6f, 1f));
			Box(eye.eyeCollider, true);
			eye.eyeCollider.AddComponent<HitZone>().myHitZoneID = i;
			root.bossSettingList.Add(eye);
		}

		// The health beam is the lifebar's child 0, its plane child 1; 16 hits empty it.
		GameObject lifebar = Obj("boss_lifebar", "Untagged", new Vector3(0, 7.2f, 0), Vector3.one);
		BossHealth health = Visible(Obj("boss_health_beam", "Untagged", Vector3.zero, new Vector3(8f, 0.3f, 1f), lifebar.transform)).AddComponent<BossHealth>();
		health.healthPoints = 16f;
		health.shotsTillBossDeath = 16f;
		Visible(Obj("boss_lifebar_plane", "Untagged", Vector3.zero, new Vector3(8.2f, 0.4f, 1f), lifebar.transform));

		GameObject cascade = Obj("CascadeTrigger", "Untagged", new Vector3(3f, 5f, 0), new Vector3(0.5f, 3f, 1f));
		Box(cascade, true);
		cascade.AddComponent<CascadeTrigger>();
		foreach (string side in new[] { "Left", "Right" })
		{
			GameObject trigger = Obj("TravelCountTrigger" + side, side + "Trigger", new Vector3(side == "Left" ? -9.5f : 9.5f, 5f, 0), new Vector3(0.5f, 3f, 1f));
			Box(trigger, true);
			trigger.AddComponent<TravelTrigger>();
		}

		// Four wave invaders and two circling ones, each behind a shield.
		for (int i = 0; i < 6; i++)
		{
			bool wave = i < 4;
			GameObject go = Visible(Obj((wave ? "wave_invader_" : "circular_invader_") + i, "Alien",
				wave ? new Vector3(-3f + 2f * i, 2f, 0) : new Vector3(-3f + 6f * (i - 4), -1f, 0), Vector3.one));
			Box(go, true);
			InvaderBehaviour invader = go.AddComponent<InvaderBehaviour>();
			invader.wave = wave;
			invader.amplitude = 0.5f;
			invader.frequency = 1f;
			invader.circular = !wave;
			invader.circulationSpeed = 2f;
			invader.radius = 1f;
			invader.linespacing = 0.6f;
			invader.lifes = wave ? 1 : 2;
			invader.scoreValue = wave ? 50 : 80;
			invader.explosion = parts.explosion;
			invader.hpBarTexture = Tex("hp_bar");
			invader.shieldExplosionSound = Clip("shield_explosion");
			invader.invaderExplosionSound = Clip("invader_explosion");
			GameObject shield = Visible(Obj("shield", "Shield", Vector3.zero, new Vector3(1.3f, 1.3f, 1f), go.transform));
			Box(shield, true);
			shield.AddComponent<ShieldScript>().shieldStrength = 1;
		}
	}

	// The mid-boss of scene 11: a body moving between the boundaries with five parts, each a limb,
	// a hit zone and a weapon that the boss switches on in its turn.
	static partial void MidBoss(LevelParts parts)
	{
		GameObject boss = Visible(Obj("boss_invader_mid", "Untagged", new Vector3(0, 7f, 0), new Vector3(6f, 1f, 1f)));
		boss.AddComponent<Animation>();
		BossBehaviour behaviour = boss.AddComponent<BossBehaviour>();
		behaviour.movementSpeed = 2f;
		behaviour.activationTime = 2f;
		string[] names = { "bombs", "deathray", "heal", "shots", "slowbubble" };
		Transform[] weapon = new Transform[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			Vector3 at = new Vector3(-2.4f + 1.2f * i, -0.4f, 0);
			BossSettings part = new BossSettings { maxLifes = 3, lifes = 3, scoreValue = 200 };
			part.animationClip = new AnimationClip { name = "boss_01_attack_" + names[i] };
			part.limp = Visible(Part("boss_limb_" + names[i], "Untagged", boss.transform, at, new Vector3(1f, 0.8f, 1f)));
			part.hitZone = Part("boss_hitzone_" + names[i], "Untagged", boss.transform, at, new Vector3(1.2f, 0.8f, 1f));
			Box(part.hitZone, true);
			part.hitZone.AddComponent<BossHitzones>().bossRoot = boss.transform;
			part.weapon = Part("boss_weapon_" + names[i], "Untagged", part.limp.transform, new Vector3(0, -0.4f, 0), Vector3.one);
			part.weapon.SetActive(false);
			weapon[i] = part.weapon.transform;
			behaviour.settingsList.Add(part);
		}

		GameObject explosion = Particle("bomb_blast", 0.5f);
		explosion.tag = "EnemyWeapon";
		BombBehaviour bomb = Visible(Obj("boss_bomb", "Untagged", Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f))).AddComponent<BombBehaviour>();
		bomb.particleExplosion = Prefab(explosion);
		BossInvaderBombs bombs = weapon[0].gameObject.AddComponent<BossInvaderBombs>();
		bombs.bombPrefab = Prefab(bomb.gameObject);
		bombs.timeBetweenBombs = 0.5f;
		bombs.bombFallingSpeed = 5f;

		// The ray: an audio source, a flash and the beam down to the bottom (named as the UFO's
		// beam, which the tank does not destroy on contact); the smoke sits beside the weapon.
		Audio(weapon[1].gameObject, Clip("death_ray"));
		weapon[1].gameObject.AddComponent<BossInvaderDeathRay>();
		Visible(Obj("particle_flash", "Untagged", weapon[1]));
		GameObject beam = Visible(Part("ufo_weapon_01", "EnemyWeapon", weapon[1], new Vector3(0, -6.5f, 0), new Vector3(0.4f, 13f, 1f)));
		Box(beam, false);
		Obj("particle_smoke", "Untagged", weapon[1].parent).AddComponent<ParticleSystem>();

		BossInvaderHealScript heal = weapon[2].gameObject.AddComponent<BossInvaderHealScript>();
		heal.firstHealAfterSecs = 0.5f;
		heal.healIntervalInSecs = 0.5f;
		heal.healthParticle = Prefab(Particle("boss_heal", 0.5f));

		BossInvadersShots shots = weapon[3].gameObject.AddComponent<BossInvadersShots>();
		shots.shotPrefab = EnemyShot<BossInvader_FireAndForgetBehaviour>("boss_fire_and_forget_shot").gameObject;
		shots.cooldownBetweenShots = 0.5f;
		shots.shotSpeed = 4f;

		// The slow ball leaves the slow bubble, a growing field that slows the tank inside it.
		GameObject bubble = Visible(Obj("BombSphere", "Untagged", Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f)));
		Box(bubble, true);
		ElectorBombBehaviour field = bubble.AddComponent<ElectorBombBehaviour>();
		field.growthFactor = 2f;
		field.maxScale = 3f;
		field.existanceTime = 3f;
		BossInvaderSlowBallMovement ball = Visible(Obj("boss_slowball", "Untagged", Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f))).AddComponent<BossInvaderSlowBallMovement>();
		ball.slowBubblePrefab = Prefab(bubble);
		BossInvaderSlowBubble slow = weapon[4].gameObject.AddComponent<BossInvaderSlowBubble>();
		slow.slowBallPrefab = Prefab(ball.gameObject);
		slow.speed = 6f;
	}
}

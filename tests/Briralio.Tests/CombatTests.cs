using System.Collections.Generic;
using Briralio;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>
/// The fighting: attacks and the damage they deal, enemy AI, pickups and their status effects,
/// props and hazards, battle areas and their waves, specials, the final boss and the demo player.
/// Actors are built as their prefabs hold them: a sprite child (blank art), an Avatar, a
/// rigidbody, a box collider, the actor with its attack set and, for AI, a target system.
/// </summary>
public class CombatTests
{
	#region Builders
	private const int GRUNT_HEALTH = 20;
	private const int JAB_POWER = 2;
	private const int FINISHER_POWER = 4;
	private const int BASE_POWER = 1;
	private const int EFFECT_DURATION = 2;

	/// <summary>
	/// A main camera with the GameCamera, looking at the origin.
	/// </summary>
	private static Camera NewCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		Camera camera = go.AddComponent<Camera>();
		go.AddComponent<GameCamera>();
		return camera;
	}

	private static AttackData NewAttack(int power, float reach, bool isKnockdown = false, int minHitCount = 0, AttackType type = AttackType.Normal)
	{
		AttackData attack = new AttackData();
		TestGame.Set(attack, "attackType", type);
		TestGame.Set(attack, "power", power);
		TestGame.Set(attack, "reach", reach);
		TestGame.Set(attack, "isKnockdown", isKnockdown);
		TestGame.Set(attack, "minHitCount", minHitCount);
		TestGame.Set(attack, "windupDuration", 0.05f);
		TestGame.Set(attack, "attackLength", 0.1f);
		TestGame.Set(attack, "cooldown", 0.1f);
		return attack;
	}

	private static AttackDataEntry Entry(AttackData attack)
	{
		AttackDataEntry entry = new AttackDataEntry();
		TestGame.Set(entry, "entry", attack);
		return entry;
	}

	/// <summary>
	/// A grab for a target close up, a three-hit combo (jab, jab, knockdown finisher, listed
	/// finisher first as the first valid entry wins) and one attack for each single move.
	/// </summary>
	private static AttackSet NewAttackSet()
	{
		AttackSetData data = new AttackSetData();
		AttackData grab = NewAttack(0, 0.5f, false, 0, AttackType.Throw);
		TestGame.Set(grab, "maxDistance01", 0.4f);
		TestGame.Set(data, "attacks", new List<AttackDataEntry>
		{
			Entry(grab),
			Entry(NewAttack(FINISHER_POWER, 0.5f, true, 2)),
			Entry(NewAttack(JAB_POWER, 0.5f, false, 1)),
			Entry(NewAttack(JAB_POWER, 0.5f))
		});
		TestGame.Set(data, "powerAttack", NewAttack(FINISHER_POWER, 0.5f, true, 0, AttackType.Powerhouse));
		TestGame.Set(data, "jumpAttack", NewAttack(JAB_POWER, 0.5f, true));
		TestGame.Set(data, "groundPoundAttack", NewAttack(FINISHER_POWER, 0.5f, true));
		TestGame.Set(data, "slideAttack", NewAttack(JAB_POWER, 0.5f, true));
		TestGame.Set(data, "lungeAttack", NewAttack(JAB_POWER, 0.5f, true));
		TestGame.Set(data, "swiftKickAttack", NewAttack(0, 0.5f, false, 0, AttackType.Kick));
		TestGame.Set(data, "heftableHurl", NewAttack(JAB_POWER, 0.5f, true));

		AttackSet set = ScriptableObject.CreateInstance<AttackSet>();
		TestGame.Set(set, "attackSetData", data);
		return set;
	}

	/// <summary>
	/// An actor prefab: the sprite as a child (so the graphic rises when it jumps), the Avatar
	/// drawing it, a rigidbody (unless it has none) and a box collider, then the actor itself.
	/// </summary>
	private static T NewActorPrefab<T>(string name, string layer, int health, System.Type type = null, bool hasBody = true) where T : Actor
	{
		GameObject go = EngineLoop.NewPrefab(name);
		go.layer = LayerMask.NameToLayer(layer);
		SpriteRenderer sprite = TestGame.NewChild(go, "Graphic").AddComponent<SpriteRenderer>();
		sprite.sprite = new Sprite();
		Avatar avatar = go.AddComponent<Avatar>();
		TestGame.Set(avatar, "spriteRenderer", sprite);
		if (hasBody)
			go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>();
		T actor = (T)go.AddComponent(type ?? typeof(T));
		TestGame.Set(actor, "health", health);
		return actor;
	}

	private static T NewFighterPrefab<T>(string name, string layer, int health) where T : Actor
	{
		T actor = NewActorPrefab<T>(name, layer, health);
		TestGame.Set(actor, "attackSet", NewAttackSet());
		return actor;
	}

	/// <summary>
	/// A player from a prefab (a fighter unless one is given), its input read from the given pad.
	/// </summary>
	private static Player NewPlayer(InputDevice pad, Vector2 position, Player prefab = null)
	{
		if (!prefab)
			prefab = NewFighterPrefab<Player>("Player", "Player", 50);
		prefab.gameObject.tag = "Player";
		prefab.gameObject.AddComponent<InputHandler_InControl>();

		Player player = Object.Instantiate(prefab, position, Quaternion.identity);
		player.GetComponent<InputHandler_InControl>().SetInputDevice(pad);
		return player;
	}

	/// <summary>
	/// The demo player, with an ally's target system and the desktop device PlayerManager gives it
	/// in Demo mode, with nobody at the keys.
	/// </summary>
	private static DemoPlayer NewDemoPlayer(Vector2 position)
	{
		DemoPlayer prefab = NewFighterPrefab<DemoPlayer>("Demo Player", "Player", 50);
		prefab.gameObject.tag = "Player";
		prefab.gameObject.AddComponent<InputHandler_InControl>();
		prefab.gameObject.AddComponent<TargetSystem_Ally>();
		DemoPlayer demo = Object.Instantiate(prefab, position, Quaternion.identity);
		demo.GetComponent<InputHandler_InControl>().SetInputDevice(new InputDevice("Desktop"));
		return demo;
	}

	/// <summary>
	/// An enemy that has appeared on stage.
	/// </summary>
	private static T NewEnemy<T>(Vector2 position, bool isHunting = false, int health = GRUNT_HEALTH) where T : NPC
	{
		return (T)NewEnemy(typeof(T), position, isHunting, health);
	}

	private static NPC NewEnemy(System.Type type, Vector2 position, bool isHunting, int health = GRUNT_HEALTH)
	{
		NPC enemy = Object.Instantiate(NewEnemyPrefab(type, isHunting, health), position, Quaternion.identity);
		enemy.EnterStage(EnterStageType.Appear);
		return enemy;
	}

	/// <summary>
	/// An enemy prefab with what its type's states use: a target system (one that never looks
	/// for a target makes a passive enemy), the mole its thrown pickup, the grey squirrel its
	/// (empty) debris and shockwave lists.
	/// </summary>
	private static NPC NewEnemyPrefab(System.Type type, bool isHunting, int health = GRUNT_HEALTH)
	{
		GameObject go = NewActorPrefab<Actor>(type.Name, "Enemy", health, type).gameObject;
		NPC enemy = go.GetComponent<NPC>();
		TestGame.Set(enemy, "attackSet", NewAttackSet());
		if (enemy is Mole)
			TestGame.Set(enemy, "thrownPickupPrefab", NewPickupPrefab<HealthPickup>(null, null));
		if (enemy is GreySquirrel)
		{
			TestGame.Set(enemy, "fallingDebris", new Actor[0]);
			TestGame.Set(enemy, "shockwaveTrails", new Actor[0]);
		}
		TargetSystem_Enemy targetSystem = go.AddComponent<TargetSystem_Enemy>();
		if (!isHunting)
			TestGame.Set(targetSystem, "minDelayBetweenChecks", -1f);
		return enemy;
	}

	/// <summary>
	/// A pickup prefab that players collect, its status effect lasting EFFECT_DURATION seconds.
	/// </summary>
	private static T NewPickupPrefab<T>(string field, object value) where T : Pickup
	{
		T pickup = NewActorPrefab<T>(typeof(T).Name, "Default", 1);
		TestGame.Set(pickup, "collectMask", (LayerMask)Masks.Player);
		if (field != null)
			TestGame.Set(pickup, field, value);
		if (pickup is BerserkPickup || pickup is ConfusionPickup)
		{
			StatusEffect effect = pickup is BerserkPickup ? new Berserk() : new Confusion();
			TestGame.Set(effect, "duration", (float)EFFECT_DURATION);
			TestGame.Set(pickup, "statusEffect", effect);
		}
		return pickup;
	}

	/// <summary>
	/// Drops the pickup on the actor and waits until it could have been collected.
	/// </summary>
	private static void DropPickup(Pickup prefab, Actor actor)
	{
		Pickup pickup = Object.Instantiate(prefab, actor.Position, Quaternion.identity);
		pickup.EnterStage(EnterStageType.Appear);
		TestGame.Frames(60);
		Assert.False(pickup.gameObject.activeSelf);
	}

	/// <summary>
	/// The first scene with its services, a camera, and a player dropped in and standing.
	/// </summary>
	private static Player BootWithPlayer(InputDevice pad, Vector2 position)
	{
		TestGame.Boot();
		NewCamera();
		Player player = NewPlayer(pad, position);
		TestGame.Frames(90);
		return player;
	}

	/// <summary>
	/// The first scene, the camera rig, and a player dropped in and followed by the camera.
	/// </summary>
	private static Player BootWithCameraRig(InputDevice pad)
	{
		TestGame.Boot();
		NewCameraRig();
		Player player = NewPlayer(pad, Vector2.zero);
		EventManager.QueueGlobalEvent(new PlayerAddedEvent(null, 0, player, 0f));
		TestGame.Frames(90);
		return player;
	}

	private static void Press(InputDevice pad, InputControlType control, int framesAfter = 1)
	{
		pad.SetControl(control, true);
		TestGame.Frames(1);
		pad.SetControl(control, false);
		TestGame.Frames(framesAfter);
	}

	/// <summary>
	/// Starts the move (an ActionType name) with the pad's presses, the player facing right.
	/// </summary>
	private static void StartMove(InputDevice pad, string move)
	{
		switch (move)
		{
			case "PowerAttack":
				Press(pad, InputControlType.Action4);
				break;
			case "JumpAttack":
				Press(pad, InputControlType.Action1, 5);
				Press(pad, InputControlType.Action3);
				break;
			case "Lunge":
				Press(pad, InputControlType.Action1, 5);
				Press(pad, InputControlType.Action4);
				break;
			case "Slide":
			case "GroundPound":
				// A sprint lasts while the stick is held.
				pad.SetControl(InputControlType.DPadRight, true);
				TestGame.Frames(2);
				Press(pad, InputControlType.RightTrigger);
				if (move == "GroundPound")
					Press(pad, InputControlType.Action1, 3);
				Press(pad, InputControlType.Action2);
				pad.SetControl(InputControlType.DPadRight, false);
				break;
		}
	}

	/// <summary>
	/// The camera as a stage holds it: tracking the players (CameraTrackHandler, HorizontalFOVLock)
	/// with a body and a collider that enters battle areas.
	/// </summary>
	private static GameCamera NewCameraRig()
	{
		GameObject go = EngineLoop.NewPrefab("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		go.AddComponent<Camera>();
		go.AddComponent<HorizontalFOVLock>();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>();
		CameraTrackHandler tracking = go.AddComponent<CameraTrackHandler>();
		GameCamera camera = go.AddComponent<GameCamera>();
		TestGame.Set(camera, "tracking", tracking);
		return Object.Instantiate(camera);
	}

	private static SpawnInfo Spawn(Actor prefab, Vector2 startPos, float spawnCooldown)
	{
		return new SpawnInfo { actor = prefab, enterType = EnterStageType.Appear, startPos = startPos, spawnCooldown = spawnCooldown };
	}

	private static BattleWaveData NewWave(params SpawnInfo[] spawns)
	{
		BattleWaveData wave = ScriptableObject.CreateInstance<BattleWaveData>();
		TestGame.Set(wave, "type", WaveType.Immediate);
		TestGame.Set(wave, "spawns", spawns);
		return wave;
	}

	/// <summary>
	/// A battle area around position: its trigger is entered by the camera.
	/// </summary>
	private static T NewBattleArea<T>(Vector2 position, params BattleWaveData[] waves) where T : BattleArea
	{
		GameObject go = EngineLoop.NewPrefab(typeof(T).Name);
		BoxCollider2D trigger = go.AddComponent<BoxCollider2D>();
		trigger.isTrigger = true;
		trigger.size = new Vector2(12f, 8f);
		T area = go.AddComponent<T>();
		TestGame.Set(area, "battleWaves", waves);
		TestGame.Set(area, "initialDelay", 0.1f);
		return Object.Instantiate(area, position, Quaternion.identity);
	}

	/// <summary>
	/// Knocks the living actors of type T out, as a player's blows would.
	/// </summary>
	private static void KnockOutAll<T>() where T : NPC
	{
		foreach (T enemy in Object.FindObjectsOfType<T>())
			if (enemy.IsAlive)
				enemy.Hit(new DamageInfo(null, enemy, 1000, DamageType.Standard, true));
	}

	/// <summary>
	/// The start of a PNG file: its signature and the header chunk with the image size.
	/// </summary>
	private static byte[] PngHeader(int width, int height)
	{
		var bytes = new List<byte> { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' };
		foreach (int value in new[] { width, height })
			bytes.AddRange(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
		bytes.AddRange(new byte[] { 8, 6, 0, 0, 0, 0, 0, 0, 0 });
		return bytes.ToArray();
	}

	private static void WaitUntil(System.Func<bool> condition, int maxFrames = 60 * 20)
	{
		for (int i = 0; i < maxFrames && !condition(); i++)
			TestGame.Frames(1);
		Assert.True(condition());
	}
	#endregion

	#region Jobs
	[Fact]
	public void PlayerCombo_DamagesTheEnemyInReach_KnocksItDownOnTheFinisher_AndKillsItNamingTheKiller()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		int comboDamage = 2 * (BASE_POWER + JAB_POWER) + BASE_POWER + FINISHER_POWER;
		Grunt grunt = NewEnemy<Grunt>(new Vector2(1f, 0f), false, comboDamage);
		var kills = new List<KillEvent>();
		var deaths = new List<DeathEvent>();
		EventManager.AddGlobalListener<KillEvent>(kills.Add);
		EventManager.AddGlobalListener<DeathEvent>(deaths.Add);
		TestGame.Frames(5);

		Press(pad, InputControlType.Action3, 14);
		Assert.Equal(comboDamage - (BASE_POWER + JAB_POWER), grunt.Health);
		Assert.True(grunt.IsInState(ActionType.Stunned));
		Press(pad, InputControlType.Action3, 14);
		Assert.Equal(BASE_POWER + FINISHER_POWER, grunt.Health);
		Assert.Empty(kills);

		Press(pad, InputControlType.Action3, 14);
		Assert.Equal(0, grunt.Health);
		Assert.True(grunt.IsInState(ActionType.Slammed));
		KillEvent kill = Assert.Single(kills);
		Assert.Same(player, kill.Killer);
		Assert.Same(grunt, kill.Victim);
		Assert.Equal(KillType.Normal, kill.m_KillType);

		TestGame.Frames(60 * 5);
		Assert.Same(grunt, Assert.Single(deaths).Victim);
		Assert.True(grunt.IsInState(ActionType.Dead));
	}

	[Theory]
	[InlineData("Grunt")]
	[InlineData("Rogue")]
	[InlineData("Spearat")]
	[InlineData("Porcupine")]
	[InlineData("Mole")]
	[InlineData("Raccoon")]
	[InlineData("RedSquirrel")]
	[InlineData("GreySquirrel")]
	public void Enemy_FindsTheNearestPlayer_ApproachesAndAttacksIt(string type)
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Player farther = NewPlayer(new InputDevice("Pad 2"), new Vector2(-4f, 0f));
		TestGame.Frames(90);
		NPC enemy = NewEnemy(System.Type.GetType("Briralio." + type + ", Briralio"), new Vector2(3f, 0.2f), true);

		// Both players stand: it goes for the nearer one.
		WaitUntil(() => enemy.Target, 60);
		Assert.Same(player, enemy.Target);

		// It looks again every two seconds, and its own dodges and lunges may carry it past that
		// player until the other is the nearer: its first blow lands on the one it is after.
		WaitUntil(() => player.Health < player.BaseMaxHealth || farther.Health < farther.BaseMaxHealth, 60 * 30);
		Assert.True(enemy.Target.Health < enemy.Target.BaseMaxHealth);
	}

	/// <summary>
	/// A rogue circles the player it is after for two to three seconds at a time, then decides
	/// again, even while it stays within its queue distance.
	/// </summary>
	[Fact]
	public void Rogue_CirclesThePlayer_ForThreeSecondsAtMost()
	{
		TestGame.Reset();
		BootWithPlayer(new InputDevice("Pad"), Vector2.zero);
		NewPlayer(new InputDevice("Pad 2"), new Vector2(-4f, 0f));
		TestGame.Frames(90);
		NPC rogue = NewEnemy(typeof(Rogue), new Vector2(3f, 0.2f), true);

		int circling = 0, longest = 0;
		for (int i = 0; i < 60 * 30; i++)
		{
			TestGame.Frames(1);
			circling = rogue.IsInState(ActionType.Circle) ? circling + 1 : 0;
			longest = Mathf.Max(longest, circling);
		}
		Assert.InRange(longest, 60 * 2, 60 * 3);
	}

	/// <summary>
	/// An enemy jumping in from the background lands on stage ready to fight.
	/// </summary>
	[Fact]
	public void Enemy_JumpingIn_LandsInItsIdleState()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithPlayer(pad, Vector2.zero);
		NPC grunt = Object.Instantiate(NewEnemyPrefab(typeof(Grunt), false), new Vector2(2f, 0f), Quaternion.identity);
		grunt.EnterStage(EnterStageType.BackgroundJumpIn);

		WaitUntil(() => grunt.IsInState(ActionType.JumpInAfterApex), 60 * 5);
		WaitUntil(() => !grunt.IsInState(ActionType.JumpInAfterApex), 60 * 2);

		Assert.True(grunt.IsInState(ActionType.Idle));
	}

	/// <summary>
	/// A raccoon getting up beneath a jumping player leaps away toward the camera, three times
	/// its dodge height of half a unit, and on landing pauses a tenth of a second.
	/// </summary>
	[Fact]
	public void Raccoon_GettingUpBeneathAJumpingPlayer_LeapsTowardTheCamera_AndPausesBriefly()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithPlayer(pad, new Vector2(5.9f, 0f));
		NPC raccoon = NewEnemy<Raccoon>(new Vector2(0.4f, 0f), true);
		bool gettingUp = false;
		raccoon.OnGetUp += (sender, e) => gettingUp = true;
		TestGame.Frames(15);

		// Knocked down, it slides to the player's feet.
		raccoon.Hit(new DamageInfo(null, raccoon, 1, DamageType.Standard, true));
		WaitUntil(() => gettingUp, 60 * 3);
		Press(pad, InputControlType.Action1, 0);
		WaitUntil(() => raccoon.IsInState(ActionType.JumpBack), 5);
		float height = 0f;
		for (; raccoon.IsInState(ActionType.JumpBack); TestGame.Frames(1))
			height = Mathf.Max(height, raccoon.GetYOffset(OffsetType.Jump));

		Assert.InRange(height, 1.5f, 1.6f);
		Assert.True(raccoon.Position.x < 4f);
		Assert.True(raccoon.IsInState(ActionType.Hesitate));
		TestGame.Frames(8);
		Assert.False(raccoon.IsInState(ActionType.Hesitate));
	}

	/// <summary>
	/// A player who leaves while an enemy leaps up from its getup takes the enemy's target
	/// away; the enemy comes down without a fault.
	/// </summary>
	[Theory]
	[InlineData("Raccoon")]
	[InlineData("GreySquirrel")]
	public void Enemy_LeapingUpFromItsGetup_AtAPlayerWhoLeaves_ComesDownWithoutAFault(string type)
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, new Vector2(5.4f, 0f));
		NPC enemy = NewEnemy(System.Type.GetType("Briralio." + type + ", Briralio"), new Vector2(0.4f, 0f), true);
		bool gettingUp = false;
		enemy.OnGetUp += (sender, e) => gettingUp = true;
		TestGame.Frames(15);
		enemy.Hit(new DamageInfo(null, enemy, 1, DamageType.Standard, true));
		WaitUntil(() => gettingUp, 60 * 3);
		Press(pad, InputControlType.Action1, 0);
		WaitUntil(() => enemy.GetYOffset(OffsetType.Jump) > 1.2f, 60);

		Object.Destroy(player.gameObject);
		WaitUntil(() => enemy.IsGrounded, 60 * 2);

		Assert.Null(enemy.Target);
		Assert.DoesNotContain("Exception", TestGame.Log);
	}

	[Fact]
	public void Fly_FliesAboutTheView_DropsAPickupWhenHit_AndLeaves()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithPlayer(pad, Vector2.zero);
		Fly prefab = (Fly)NewEnemyPrefab(typeof(Fly), false);
		TestGame.Set(prefab, "pickupPrefab", NewPickupPrefab<HealthPickup>(null, null));
		Fly fly = Object.Instantiate(prefab, new Vector2(1f, 0f), Quaternion.identity);
		fly.EnterStage(EnterStageType.Appear);
		var exits = new List<ExitStageEvent>();
		EventManager.AddGlobalListener<ExitStageEvent>(exits.Add);
		TestGame.Frames(5);

		Press(pad, InputControlType.Action3, 30);
		Assert.Equal(GRUNT_HEALTH - 1, fly.Health);
		Assert.Single(Object.FindObjectsOfType<HealthPickup>());

		WaitUntil(() => fly.Position != new Vector2(1f, 0f), 60 * 5);
		WaitUntil(() => exits.Count == 1, 60 * 20);
		Assert.Same(fly, exits[0].Victim);
	}

	[Fact]
	public void Pickups_HealAddASpecialPoint_AndStartBerserkAndConfusion_WhichEndAfterTheirDuration()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		var begun = new List<StatusEffect>();
		var ended = new List<StatusEffect>();
		player.OnStatusEffectBegin += (sender, e) => begun.Add(e.Value);
		player.OnStatusEffectEnd += (sender, e) => ended.Add(e.Value);
		player.Hit(new DamageInfo(null, player, 20));
		int hurt = player.Health;

		DropPickup(NewPickupPrefab<HealthPickup>("healAmount", 5), player);
		Assert.Equal(hurt + 5, player.Health);

		DropPickup(NewPickupPrefab<SpecialPickup>("amount", 1), player);
		Assert.Equal(1, player.SpecialPoints);

		DropPickup(NewPickupPrefab<BerserkPickup>(null, null), player);
		Assert.IsType<Berserk>(Assert.Single(begun));

		DropPickup(NewPickupPrefab<ConfusionPickup>(null, null), player);
		Assert.IsType<Confusion>(begun[1]);
		Assert.True(player.IsConfused());
		// Right on the pad walks the confused player left.
		float x = player.Position.x;
		pad.SetControl(InputControlType.DPadRight, true);
		TestGame.Frames(20);
		pad.SetControl(InputControlType.DPadRight, false);
		Assert.True(player.Position.x < x);

		TestGame.Frames(60 * EFFECT_DURATION);
		Assert.Equal(2, ended.Count);
		Assert.False(player.IsConfused());
		x = player.Position.x;
		pad.SetControl(InputControlType.DPadRight, true);
		TestGame.Frames(20);
		pad.SetControl(InputControlType.DPadRight, false);
		Assert.True(player.Position.x > x);
	}

	[Fact]
	public void HeftedProp_IsThrownIntoTheEnemyInFront()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Heftable prefab = NewFighterPrefab<Heftable>("Log", "Heftable", 10);
		Heftable log = Object.Instantiate(prefab, new Vector2(0.2f, 0f), Quaternion.identity);
		Grunt grunt = NewEnemy<Grunt>(new Vector2(2.5f, 0f));
		TestGame.Frames(5);

		Press(pad, InputControlType.Action2, 40);
		Assert.Same(log, player.m_Heftable);
		Assert.Same(player, log.m_Hefter);

		Press(pad, InputControlType.Action3, 60);
		Assert.Null(player.m_Heftable);
		Assert.True(grunt.Health < GRUNT_HEALTH);
	}

	[Fact]
	public void HeldEnemy_IsThrown_AndLandsHurtAndKnockedDown()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Grunt grunt = NewEnemy<Grunt>(new Vector2(0.3f, 0f));
		TestGame.Frames(5);

		// Close up, the attack set's first choice is a throw.
		Press(pad, InputControlType.Action3, 40);
		Assert.Same(grunt, player.m_HeftedEnemy);
		Assert.True(grunt.IsInState(ActionType.Hefted));

		Press(pad, InputControlType.Action3, 10);
		Assert.True(grunt.IsInState(ActionType.Thrown));
		TestGame.Frames(60);
		Assert.True(grunt.Health < GRUNT_HEALTH);
		Assert.True(grunt.IsInState(ActionType.KnockedDown));
		Assert.True(grunt.Position.x > 1.5f);
	}

	[Fact]
	public void KickedProp_FliesIntoTheEnemyInFront()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithPlayer(pad, Vector2.zero);
		Kickable rock = Object.Instantiate(NewFighterPrefab<Kickable>("Rock", "Default", 10), new Vector2(0.6f, 0f), Quaternion.identity);
		Grunt grunt = NewEnemy<Grunt>(new Vector2(3f, 0f));
		TestGame.Frames(5);

		Press(pad, InputControlType.Action2, 60);

		Assert.True(rock.Position.x > 1.5f);
		Assert.True(grunt.Health < GRUNT_HEALTH);
	}

	[Fact]
	public void Barrel_BreaksUnderBlows()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithPlayer(pad, Vector2.zero);
		GameObject go = EngineLoop.NewPrefab("Barrel");
		SpriteRenderer sprite = TestGame.NewChild(go, "Graphic").AddComponent<SpriteRenderer>();
		sprite.sprite = new Sprite();
		TestGame.Set(go.AddComponent<Avatar>(), "spriteRenderer", sprite);
		go.AddComponent<BoxCollider2D>();
		Smashable barrel = go.AddComponent<Smashable>();
		TestGame.Set(barrel, "health", 2 * (BASE_POWER + JAB_POWER));
		Sprite cracked = new Sprite();
		Sprite broken = new Sprite();
		TestGame.Set(barrel, "damageStages", new Smashable.DamageStages { damageStageSprites = new[] { cracked, new Sprite() }, destroyedSprite = broken });
		barrel = Object.Instantiate(barrel, new Vector2(1f, 0f), Quaternion.identity);
		var deaths = new List<DeathEvent>();
		EventManager.AddGlobalListener<DeathEvent>(deaths.Add);
		TestGame.Frames(5);

		// Half broken by the first blow, it shows the lower stage at once.
		Press(pad, InputControlType.Action3, 14);
		Assert.Same(cracked, barrel.GetComponentInChildren<SpriteRenderer>().sprite);

		Press(pad, InputControlType.Action3, 30);
		Assert.Equal(0, barrel.Health);
		Assert.Same(barrel, Assert.Single(deaths).Victim);
		Assert.Same(broken, barrel.GetComponentInChildren<SpriteRenderer>().sprite);
	}

	[Theory]
	[InlineData("FallingHazard")]
	[InlineData("Boomshroom")]
	[InlineData("Shockwave")]
	public void Hazard_HurtsAndKnocksDownThePlayer(string hazardType)
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Actor prefab = NewActorPrefab<Actor>(hazardType, "Default", 1, System.Type.GetType("Briralio." + hazardType + ", Briralio"));
		TestGame.Set(prefab, "baseAttackPower", 5);
		BoxCollider2D box = prefab.GetComponent<BoxCollider2D>();
		box.size = new Vector2(3f, 3f);
		switch (prefab)
		{
			case FallingHazard rock:
				// Falls when a player steps under it.
				box.isTrigger = true;
				Object.Instantiate(rock, new Vector2(0f, 0f), Quaternion.identity);
				break;
			case Boomshroom shroom:
				// Blows up a moment after a blow.
				TestGame.Set(shroom, "boomMask", (LayerMask)Masks.Character);
				Object.Instantiate(shroom, new Vector2(1f, 0f), Quaternion.identity);
				TestGame.Frames(5);
				Press(pad, InputControlType.Action3);
				break;
			case Shockwave wave:
				// Runs along the ground at the nearest player.
				Object.Instantiate(wave, new Vector2(3f, 0f), Quaternion.identity);
				break;
		}

		WaitUntil(() => player.Health < player.BaseMaxHealth, 60 * 5);
		Assert.True(player.IsInState(ActionType.Slammed));
	}

	[Fact]
	public void Cliff_KillsThePlayerWalkingOffIt_WhoRevivesOnALife_ClearOfALedge()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		GameObject cliff = new GameObject("Cliff");
		cliff.transform.position = new Vector3(2f, 0f, 0f);
		cliff.AddComponent<BoxCollider2D>().isTrigger = true;
		cliff.AddComponent<Cliff>();
		// A ledge lies below where the player comes back.
		GameObject ledge = new GameObject("Ledge");
		ledge.layer = LayerMask.NameToLayer("Ledge");
		ledge.transform.position = new Vector3(4.5f, -1.3f, 0f);
		ledge.AddComponent<BoxCollider2D>().size = new Vector2(4f, 0.2f);
		var kills = new List<KillEvent>();
		EventManager.AddGlobalListener<KillEvent>(kills.Add);
		int lives = player.Lives;

		pad.SetControl(InputControlType.DPadRight, true);
		WaitUntil(() => kills.Count > 0, 60 * 3);
		pad.SetControl(InputControlType.DPadRight, false);

		Assert.Equal(KillType.Cliff, kills[0].m_KillType);
		Assert.True(player.IsInState(ActionType.CliffDeath));
		Assert.False(player.IsAlive);
		WaitUntil(() => player.IsAlive, 60 * 5);
		Assert.Equal(lives - 1, player.Lives);
		Assert.Equal(player.BaseMaxHealth, player.Health);

		// It moves on along its row until clear of the ledge.
		WaitUntil(() => player.IsInState(ActionType.Idle), 60 * 3);
		Assert.True(player.Position.x > 7f);
		Assert.InRange(player.Position.y, -0.3f, 0.3f);
	}

	[Fact]
	public void Jukebox_SkipsToTheNextTrackWhenHit()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithPlayer(pad, Vector2.zero);
		Jukebox prefab = NewActorPrefab<Jukebox>("Jukebox", "Default", 10);
		TestGame.Set(prefab, "notesParticle", TestGame.NewChild(prefab.gameObject, "Notes").AddComponent<ParticleSystem>());
		TestGame.Set(prefab, "animator", prefab.gameObject.AddComponent<Animator>());
		TestGame.Set(prefab, "jukeboxBehaviours", new Behaviour[0]);
		Object.Instantiate(prefab, new Vector2(1f, 0f), Quaternion.identity);
		MusicProvider music = ServiceLocator<MusicProvider>.GetService();
		TestGame.Frames(5);

		Press(pad, InputControlType.Action3, 40);
		Assert.Equal("Theme", music.CurrentMusicSource.clip.name);

		Press(pad, InputControlType.Action3, 40);
		Assert.Equal("Stage1_1", music.CurrentMusicSource.clip.name);
	}

	[Fact]
	public void Painting_ShowsAnImageFromStreamingAssets()
	{
		TestGame.Reset();
		string paintings = System.IO.Path.Combine(Application.persistentDataPath, "StreamingAssets", "Paintings");
		System.IO.Directory.CreateDirectory(paintings);
		System.IO.File.WriteAllBytes(System.IO.Path.Combine(paintings, "Acorn.png"), PngHeader(104, 52));
		Application.streamingAssetsPath = System.IO.Path.GetDirectoryName(paintings);
		GameObject go = new GameObject("Painting");
		SpriteRenderer frame = go.AddComponent<SpriteRenderer>();
		Painting painting = go.AddComponent<Painting>();
		TestGame.Set(painting, "spriteRenderer", frame);

		TestGame.Frames(2);

		// 52 pixels a unit.
		Assert.Equal(new Vector3(2f, 1f, 0f), frame.sprite.bounds.size);
	}

	[Fact]
	public void BattleArea_EnteredByTheCamera_SpawnsItsWavesInTurn_HoldsTheCamera_AndEnds()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithCameraRig(pad);
		Grunt grunt = (Grunt)NewEnemyPrefab(typeof(Grunt), false);
		BattleArea area = NewBattleArea<BattleArea>(new Vector2(4f, 0f),
			NewWave(Spawn(grunt, new Vector2(1f, 0f), 0.5f), Spawn(grunt, new Vector2(2f, 0f), 0f)),
			NewWave(Spawn(grunt, new Vector2(3f, 0f), 0f)));
		var begins = new List<BattleAreaBeginEvent>();
		var ends = new List<BattleAreaEndEvent>();
		EventManager.AddGlobalListener<BattleAreaBeginEvent>(begins.Add);
		EventManager.AddGlobalListener<BattleAreaEndEvent>(ends.Add);

		TestGame.Frames(10);
		Assert.Equal(BattleAreaState.Active, area.State);
		Assert.Same(area, Assert.Single(begins).Area);
		Assert.Single(Object.FindObjectsOfType<Grunt>());
		TestGame.Frames(35);
		Assert.Equal(2, Object.FindObjectsOfType<Grunt>().Length);

		// The camera stays inside the area however far right the player walks.
		pad.SetControl(InputControlType.DPadRight, true);
		TestGame.Frames(300);
		Camera camera = GameCamera.m_Camera;
		Assert.True(player.Position.x > camera.transform.position.x + 1f);
		Assert.True(camera.transform.position.x + camera.orthographicSize * camera.aspect <= area.m_Bounds.max.x + 0.01f);

		// The second wave comes once the first is down.
		Assert.Equal(2, Object.FindObjectsOfType<Grunt>().Length);
		KnockOutAll<Grunt>();
		WaitUntil(() => Object.FindObjectsOfType<Grunt>().Length == 3);
		Assert.Empty(ends);
		TestGame.Frames(2);

		KnockOutAll<Grunt>();
		WaitUntil(() => ends.Count == 1);
		Assert.Same(area, ends[0].Area);
		Assert.Equal(BattleAreaState.Finished, area.State);
		TestGame.Frames(60);
		Assert.True(camera.transform.position.x + camera.orthographicSize * camera.aspect > area.m_Bounds.max.x + 0.5f);
	}

	[Fact]
	public void FinalBattleArea_CompletesTheStage()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithCameraRig(pad);
		Grunt grunt = (Grunt)NewEnemyPrefab(typeof(Grunt), false);
		BattleArea_Final area = NewBattleArea<BattleArea_Final>(new Vector2(4f, 0f), NewWave(Spawn(grunt, new Vector2(1f, 0f), 0f)));
		var completes = new List<StageCompleteEvent>();
		EventManager.AddGlobalListener<StageCompleteEvent>(completes.Add);
		TestGame.Frames(20);

		KnockOutAll<Grunt>();

		WaitUntil(() => completes.Count == 1);
	}

	[Fact]
	public void OnslaughtBattleArea_LoopsItsWaves_EachLoopFaster()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithCameraRig(pad);
		GameManager.SetGameMode(GameMode.Onslaught);
		Grunt prefab = (Grunt)NewEnemyPrefab(typeof(Grunt), false);
		NewBattleArea<BattleArea_Onslaught>(new Vector2(4f, 0f), NewWave(Spawn(prefab, new Vector2(1f, 0f), 0f)));
		var loops = new List<OnslaughtLoopCompleteEvent>();
		EventManager.AddGlobalListener<OnslaughtLoopCompleteEvent>(loops.Add);
		TestGame.Frames(20);
		Grunt grunt = Object.FindObjectOfType<Grunt>();
		float speed = 0f;
		grunt.OnAnimSpeed += (sender, e) => speed = e.Value;
		TestGame.Frames(1);
		float firstSpeed = speed;

		for (int loop = 1; loop <= 2; loop++)
		{
			KnockOutAll<Grunt>();
			WaitUntil(() => loops.Count == loop && grunt.IsInState(ActionType.Idle));
			// The same enemy comes back, and everything runs faster.
			Assert.Same(grunt, Object.FindObjectOfType<Grunt>());
			Assert.Equal(grunt.BaseMaxHealth, grunt.Health);
			Assert.Equal(firstSpeed + 0.5f * loop, speed, 3);
		}
	}

	[Fact]
	public void Special_SpendsThePoints_StopsTime_StrikesTheEnemiesOnScreen_OneAtATime()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		InputDevice pad2 = new InputDevice("Pad 2");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Player other = NewPlayer(pad2, new Vector2(0f, -1f));
		TestGame.Frames(90);
		player.AddAbilityPoint(2);
		other.AddAbilityPoint(1);
		Grunt near = NewEnemy<Grunt>(new Vector2(3f, 0f));
		Grunt behind = NewEnemy<Grunt>(new Vector2(-3f, 0f));
		Grunt offScreen = NewEnemy<Grunt>(new Vector2(30f, 0f));
		var begins = new List<SpecialBeginEvent>();
		var ends = new List<SpecialEndEvent>();
		EventManager.AddGlobalListener<SpecialBeginEvent>(begins.Add);
		EventManager.AddGlobalListener<SpecialEndEvent>(ends.Add);
		TestGame.Frames(5);

		Press(pad, InputControlType.LeftTrigger);
		Assert.True(player.IsInState(ActionType.Special));
		WaitUntil(() => begins.Count == 1, 60 * 3);
		Assert.True(Time.timeScale < 1f);

		// Two points of the player's attack power for everyone on screen.
		int damage = 2 * BASE_POWER;
		Assert.Equal(GRUNT_HEALTH - damage, near.Health);
		Assert.Equal(GRUNT_HEALTH - damage, behind.Health);
		Assert.Equal(GRUNT_HEALTH, offScreen.Health);

		// No second special while this one strikes.
		Press(pad2, InputControlType.LeftTrigger);
		Assert.False(other.IsInState(ActionType.Special));

		// The special lasts a second, and the strike half a second more.
		TestGame.Frames(75);
		Assert.Empty(ends);

		WaitUntil(() => ends.Count == 1, 60 * 3);
		Assert.Equal(0, player.SpecialPoints);
		Assert.False(player.IsInState(ActionType.Special));
		WaitUntil(() => Time.timeScale > 0.99f, 60 * 5);
	}

	[Fact]
	public void FinalBoss_FatalHit_DefeatsTheBoss_InSlowMotion_AndTheOthersLeave()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithPlayer(pad, Vector2.zero);
		GreySquirrel boss = NewEnemy<GreySquirrel>(new Vector2(1f, 0f), false, BASE_POWER + JAB_POWER);
		Grunt grunt = NewEnemy<Grunt>(new Vector2(-3f, 0f));
		var defeats = new List<FinalBossDefeatedEvent>();
		var exits = new List<ExitStageEvent>();
		EventManager.AddGlobalListener<FinalBossDefeatedEvent>(defeats.Add);
		EventManager.AddGlobalListener<ExitStageEvent>(exits.Add);
		TestGame.Frames(5);

		Press(pad, InputControlType.Action3, 30);

		Assert.Equal(0, boss.Health);
		Assert.Single(defeats);
		Assert.True(Time.timeScale < 0.9f);
		WaitUntil(() => exits.Count == 1, 60 * 5);
		Assert.Same(grunt, exits[0].Victim);
		WaitUntil(() => boss.IsInState(ActionType.Dead), 60 * 10);
		WaitUntil(() => Time.timeScale > 0.99f, 60 * 5);
	}

	[Fact]
	public void DemoPlayer_FightsAWaveByItself_UntilItIsCleared()
	{
		TestGame.Reset();
		TestGame.Boot();
		NewCameraRig();
		DemoPlayer demo = NewDemoPlayer(new Vector2(6f, 0f));
		EventManager.QueueGlobalEvent(new PlayerAddedEvent(null, 0, demo, 0f));
		// Hunting, as a wave's enemies do: the demo player may circle one that stands still for ever.
		Grunt grunt = (Grunt)NewEnemyPrefab(typeof(Grunt), true, BASE_POWER + JAB_POWER);
		NewBattleArea<BattleArea>(new Vector2(4f, 0f), NewWave(Spawn(grunt, new Vector2(-1f, 0f), 0f), Spawn(grunt, new Vector2(-1.5f, 0.2f), 0f)));
		var ends = new List<BattleAreaEndEvent>();
		EventManager.AddGlobalListener<BattleAreaEndEvent>(ends.Add);

		WaitUntil(() => ends.Count == 1, 60 * 120);

		Assert.All(Object.FindObjectsOfType<Grunt>(), g => Assert.Equal(0, g.Health));
		Assert.True(demo.IsAlive);
	}

	/// <summary>
	/// With targeting off the ally's target system keeps offering its last choice, which may have
	/// died since: the ally takes no dead target, nor claims a side on it.
	/// </summary>
	[Fact]
	public void DemoPlayer_TakesNoTargetThatDied()
	{
		TestGame.Reset();
		TestGame.Boot();
		NewCamera();
		DemoPlayer ally = NewDemoPlayer(Vector2.zero);
		TestGame.Frames(90);
		NPC grunt = NewEnemy<Grunt>(new Vector2(2f, 0f));
		var deaths = new List<DeathEvent>();
		EventManager.AddGlobalListener<DeathEvent>(deaths.Add);
		WaitUntil(() => ally.Target, 60 * 3);

		CUDLR.Console.Run("targeting");
		KnockOutAll<Grunt>();
		WaitUntil(() => deaths.Count == 1, 60 * 10);
		TestGame.Frames(30);

		Assert.Null(ally.Target);
		Assert.False(grunt.HasAttacker(ally));
	}

	/// <summary>
	/// The same with an enemy whose target dies: it takes no dead target, nor claims a side on it.
	/// </summary>
	[Fact]
	public void Enemy_TakesNoTargetThatDied()
	{
		TestGame.Reset();
		TestGame.Boot();
		NewCamera();
		DemoPlayer ally = NewDemoPlayer(Vector2.zero);
		TestGame.Frames(90);
		NPC grunt = NewEnemy<Grunt>(new Vector2(2f, 0f), true);
		var deaths = new List<DeathEvent>();
		EventManager.AddGlobalListener<DeathEvent>(deaths.Add);
		WaitUntil(() => grunt.Target, 60 * 3);

		CUDLR.Console.Run("targeting");
		ally.Hit(new DamageInfo(null, ally, 1000, DamageType.Standard, true));
		WaitUntil(() => deaths.Count == 1, 60 * 10);
		TestGame.Frames(30);

		Assert.Null(grunt.Target);
		Assert.False(ally.HasAttacker(grunt));
	}

	[Fact]
	public void TargetingCommand_StopsEnemiesAndAlliesChoosingATarget_UntilToggledBack()
	{
		TestGame.Reset();
		TestGame.Boot();
		NewCamera();
		DemoPlayer ally = NewDemoPlayer(Vector2.zero);
		TestGame.Frames(90);

		CUDLR.Console.Run("targeting");
		NPC grunt = NewEnemy<Grunt>(new Vector2(2f, 0f), true);
		TestGame.Frames(60 * 3);
		Assert.Null(grunt.Target);
		Assert.Null(ally.Target);

		CUDLR.Console.Run("targeting");
		WaitUntil(() => grunt.Target && ally.Target, 60 * 3);
		Assert.Same(ally, grunt.Target);
		Assert.Same(grunt, ally.Target);
	}

	[Fact]
	public void SpeedCommand_WithoutANumber_LeavesTheSpeedAsItWas()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);

		CUDLR.Console.Run("speed fast");
		pad.SetControl(InputControlType.DPadRight, true);
		TestGame.Frames(60);

		Assert.True(player.Position.x > 0.6f);
	}
	#endregion

	#region Rules
	/// <summary>
	/// Each move reaches its own way: the power attack strikes behind, the jump attack and the
	/// lunge from the air, the slide along the ground from a sprint, the ground pound on landing
	/// from a sprint jump. Each knocks the enemy down.
	/// </summary>
	[Theory]
	[InlineData("PowerAttack", -1f)]
	[InlineData("JumpAttack", 1f)]
	[InlineData("Lunge", 1.2f)]
	[InlineData("Slide", 2.5f)]
	[InlineData("GroundPound", 0.8f)]
	public void Move_HitsAndKnocksDownTheEnemyInReach(string move, float enemyX)
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Grunt grunt = NewEnemy<Grunt>(new Vector2(enemyX, 0f));
		TestGame.Frames(5);

		StartMove(pad, move);
		Assert.True(player.IsInState((ActionType)System.Enum.Parse(typeof(ActionType), move)));
		WaitUntil(() => grunt.Health < GRUNT_HEALTH, 60);

		TestGame.Frames(2);
		Assert.True(grunt.IsInState(ActionType.Slammed));
	}

	/// <summary>
	/// The porcupine's spikes meet a lunge or a slide from behind and any ground pound, the grey
	/// squirrel's tail whip a lunge from behind: the blow goes back to the attacker from the enemy,
	/// and the effect shows between the two, away from the origin too.
	/// </summary>
	[Theory]
	[InlineData("Porcupine", "Lunge", 1.2f)]
	[InlineData("Porcupine", "Slide", 2.5f)]
	[InlineData("Porcupine", "GroundPound", 0.8f)]
	[InlineData("GreySquirrel", "Lunge", 1.2f)]
	public void Move_IntoTheEnemysBack_IsStruckBackByTheEnemy(string type, string move, float enemyX)
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, new Vector2(-6f, 0f));
		GameObject handler = EngineLoop.NewPrefab("PointyDefense");
		TestGame.Set(handler.AddComponent<ParticleSystemHandler_Single>(), "particleSystemPrefab", EngineLoop.NewPrefab("Spikes").AddComponent<ParticleSystem>());
		Object.Instantiate(handler);
		NPC enemy = NewEnemyPrefab(System.Type.GetType("Briralio." + type + ", Briralio"), false);
		TestGame.Set(enemy, "baseAttackPower", player.Health);
		enemy = Object.Instantiate(enemy, new Vector2(enemyX - 6f, 0f), Quaternion.identity);
		enemy.EnterStage(EnterStageType.Appear);
		var kills = new List<KillEvent>();
		EventManager.AddGlobalListener<KillEvent>(kills.Add);
		TestGame.Frames(5);

		StartMove(pad, move);
		WaitUntil(() => kills.Count == 1, 60);

		Assert.Same(enemy, kills[0].Killer);
		Assert.Equal(enemy.BaseMaxHealth, enemy.Health);
		ParticleSystem spikes = Object.FindObjectOfType<ParticleSystem>();
		Assert.Equal(3, spikes.particleCount);
		Assert.InRange(spikes.transform.position.x, player.Position.x - 0.5f, enemy.Position.x + 0.5f);
	}

	[Fact]
	public void Attack_OnATargetOutOfReach_DealsNothing()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Grunt grunt = NewEnemy<Grunt>(new Vector2(2.5f, 0f));
		TestGame.Frames(5);

		Press(pad, InputControlType.Action3);
		Assert.True(player.IsInState(ActionType.Attacking));
		TestGame.Frames(60);

		Assert.Equal(GRUNT_HEALTH, grunt.Health);
	}

	[Fact]
	public void Attack_ByAnActorWithoutAnAttackSet_SwingsNothing()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		TestGame.Boot();
		NewCamera();
		NewPlayer(pad, Vector2.zero, NewActorPrefab<Player>("Player", "Player", 50));
		Grunt grunt = NewEnemy<Grunt>(new Vector2(1f, 0f));
		TestGame.Frames(90);

		Press(pad, InputControlType.Action3, 30);

		Assert.DoesNotContain("NullReferenceException", TestGame.Log);
		Assert.Equal(GRUNT_HEALTH, grunt.Health);
	}

	/// <summary>
	/// An actor without a body moves by its speed over time, as one with a body does; the
	/// closest point on its bounds follows its sprite.
	/// </summary>
	[Fact]
	public void Player_WithoutABody_WalksAsFarAsOneWithABody_AndItsBoundsGoWithIt()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		InputDevice pad2 = new InputDevice("Pad 2");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Player bodiless = NewPlayer(pad2, new Vector2(0f, -1f), NewActorPrefab<Player>("Player", "Player", 50, null, false));
		TestGame.Frames(90);

		pad.SetControl(InputControlType.DPadRight, true);
		pad2.SetControl(InputControlType.DPadRight, true);
		TestGame.Frames(60);

		Assert.True(player.Position.x > 0.6f);
		Assert.InRange(bodiless.Position.x, player.Position.x - 0.1f, player.Position.x + 0.1f);
		Assert.Equal((Vector2)player.Center, player.ClosestPointOnBounds(player.Center));
	}

	/// <summary>
	/// A prop holds one attacker on each side: an attacker asking again for its own side keeps
	/// it, and a destroyed attacker's side goes to the next that asks.
	/// </summary>
	[Fact]
	public void Prop_KeepsAnAttackersOwnSide_AndGivesADestroyedAttackersSideToTheNext()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Grunt left = NewEnemy<Grunt>(new Vector2(-1f, 0f));
		Grunt right = NewEnemy<Grunt>(new Vector2(1f, 0f));
		Grunt next = NewEnemy<Grunt>(new Vector2(-2f, 0f));
		player.SetAttacker(left, AttackSide.Left);
		player.SetAttacker(right, AttackSide.Right);

		player.SetAttacker(left, AttackSide.Left);
		Assert.Equal(AttackSide.Left, player.Attackers[left]);
		player.SetAttacker(left, AttackSide.Right);
		Assert.Equal(AttackSide.Left, player.Attackers[left]);

		Object.Destroy(left.gameObject);
		TestGame.Frames(1);
		player.SetAttacker(next, AttackSide.Left);
		Assert.Equal(2, player.AttackerCount);
		Assert.Equal(AttackSide.Left, player.Attackers[next]);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Attack_OnAnotherPlayer_HurtsOnlyWithFriendlyFire(bool friendlyFire)
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		BootWithPlayer(pad, Vector2.zero);
		Player other = NewPlayer(new InputDevice("Pad 2"), new Vector2(1f, 0f));
		TestGame.Frames(90);
		GameManager.SetFriendlyFire(friendlyFire);

		Press(pad, InputControlType.Action3, 30);

		Assert.Equal(friendlyFire, other.Health < other.BaseMaxHealth);
	}
	/// <summary>
	/// Every 15 to 16 seconds the boss rolls an action; at half health or less it is mostly its
	/// hammernado, otherwise an attack.
	/// </summary>
	[Fact]
	public void FinalBoss_AtHalfHealth_RollsItsHammernado()
	{
		TestGame.Reset();
		Random.InitState(6);
		InputDevice pad = new InputDevice("Pad");
		BootWithPlayer(pad, Vector2.zero);
		GreySquirrel boss = NewEnemy<GreySquirrel>(new Vector2(2f, 0f));
		bool whirled = false;
		boss.OnHammernado += (sender, e) => whirled |= e.Value;
		TestGame.Frames(5);
		boss.Hit(new DamageInfo(null, boss, GRUNT_HEALTH / 2));

		WaitUntil(() => whirled, 60 * 60);
	}
	/// <summary>
	/// A stage's manager sets the ground its actors land on and the height the camera keeps
	/// along the stage.
	/// </summary>
	[Fact]
	public void Stage_SetsTheGroundActorsLandOn_AndTheCameraHeightAlongIt()
	{
		TestGame.Reset();
		TestGame.Boot();
		GameObject stage = EngineLoop.NewPrefab("Stage Manager");
		StageManager manager = stage.AddComponent<StageManager>();
		TestGame.Set(manager, "groundLevel", 0.5f);
		AnimationCurve heights = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(10f, 2f));
		TestGame.Set(manager, "cameraYPositionCurve", heights);
		Object.Instantiate(stage);
		NewCameraRig();
		InputDevice pad = new InputDevice("Pad");
		Player player = NewPlayer(pad, Vector2.zero);
		EventManager.QueueGlobalEvent(new PlayerAddedEvent(null, 0, player, 0f));
		TestGame.Frames(90);

		Assert.True(player.IsGrounded);
		Assert.Equal(0.5f, player.GetYOffset(OffsetType.Jump), 3);

		pad.SetControl(InputControlType.DPadRight, true);
		TestGame.Frames(240);
		pad.SetControl(InputControlType.DPadRight, false);
		TestGame.Frames(180);
		Transform camera = GameCamera.m_Camera.transform;
		Assert.True(camera.position.x > 2f);
		float height = heights.Evaluate(camera.position.x);
		Assert.InRange(camera.position.y, height - 0.1f, height + 0.1f);
	}

	/// <summary>
	/// A scene's SceneInit spawns its battle layout; the switch that turns battles off for a test
	/// holds only in the editor.
	/// </summary>
	[Fact]
	public void SceneInit_SpawnsTheBattleLayout_OutsideTheEditorEvenWithBattlesSwitchedOff()
	{
		TestGame.Reset();
		TestGame.Boot();
		GameObject layout = EngineLoop.NewPrefab("Battle Layout");
		layout.AddComponent<BoxCollider2D>().isTrigger = true;
		TestGame.Set(layout.AddComponent<BattleArea>(), "battleWaves", new BattleWaveData[0]);
		TestGame.Set(Briralio.SceneManager.GetCurrentSceneInfo(), "battleLayoutPrefab", layout);
		GameObject go = EngineLoop.NewPrefab("Scene Init");
		SceneInit sceneInit = go.AddComponent<SceneInit>();
		TestGame.Set(sceneInit, "prefabs", new GameObject[0]);
		TestGame.Set(sceneInit, "shouldSpawnBattles", false);
		Object.Instantiate(go);

		TestGame.Frames(3);

		Assert.Single(Object.FindObjectsOfType<BattleArea>());
	}
	#endregion
}

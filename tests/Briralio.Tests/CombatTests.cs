using System.Collections.Generic;
using Briralio;
using Briralio.AI;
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
	/// A three-hit combo (jab, jab, knockdown finisher, listed finisher first as the first valid
	/// entry wins) and one attack for each single move.
	/// </summary>
	private static AttackSet NewAttackSet()
	{
		AttackSetData data = new AttackSetData();
		TestGame.Set(data, "attacks", new List<AttackDataEntry>
		{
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
	/// drawing it, a rigidbody and a box collider, then the actor itself.
	/// </summary>
	private static T NewActorPrefab<T>(string name, string layer, int health) where T : Actor
	{
		GameObject go = EngineLoop.NewPrefab(name);
		go.layer = LayerMask.NameToLayer(layer);
		SpriteRenderer sprite = TestGame.NewChild(go, "Graphic").AddComponent<SpriteRenderer>();
		sprite.sprite = new Sprite();
		Avatar avatar = go.AddComponent<Avatar>();
		TestGame.Set(avatar, "spriteRenderer", sprite);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>();
		T actor = go.AddComponent<T>();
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
	/// A player prefab, its input read from the given pad.
	/// </summary>
	private static Player NewPlayer(InputDevice pad, Vector2 position)
	{
		Player prefab = NewFighterPrefab<Player>("Player", "Player", 50);
		prefab.gameObject.tag = "Player";
		prefab.gameObject.AddComponent<InputHandler_InControl>();

		Player player = Object.Instantiate(prefab, position, Quaternion.identity);
		player.GetComponent<InputHandler_InControl>().SetInputDevice(pad);
		return player;
	}

	/// <summary>
	/// An enemy that has appeared on stage; it hunts players only with a target system.
	/// </summary>
	private static T NewEnemy<T>(Vector2 position, bool withTargetSystem = false, int health = GRUNT_HEALTH) where T : NPC
	{
		T prefab = NewFighterPrefab<T>(typeof(T).Name, "Enemy", health);
		if (withTargetSystem)
			prefab.gameObject.AddComponent<TargetSystem_Enemy>();

		T enemy = Object.Instantiate(prefab, position, Quaternion.identity);
		enemy.EnterStage(EnterStageType.Appear);
		return enemy;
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

	private static void Press(InputDevice pad, InputControlType control, int framesAfter = 1)
	{
		pad.SetControl(control, true);
		TestGame.Frames(1);
		pad.SetControl(control, false);
		TestGame.Frames(framesAfter);
	}
	#endregion

	#region Jobs
	[Fact]
	public void PlayerCombo_DamagesTheEnemyInReach_KnocksItDownOnTheFinisher_AndKillsItNamingTheKiller()
	{
		TestGame.Reset();
		InputDevice pad = new InputDevice("Pad");
		Player player = BootWithPlayer(pad, Vector2.zero);
		Grunt grunt = NewEnemy<Grunt>(new Vector2(1f, 0f));
		var kills = new List<KillEvent>();
		EventManager.AddGlobalListener<KillEvent>(kills.Add);
		TestGame.Frames(5);
		int attackPower = 1;

		Press(pad, InputControlType.Action3, 8);
		Assert.Equal(GRUNT_HEALTH - (attackPower + JAB_POWER), grunt.Health);
		Assert.True(grunt.IsInState(ActionType.Stunned));

		Press(pad, InputControlType.Action3, 8);
		Press(pad, InputControlType.Action3, 8);
		Assert.Equal(GRUNT_HEALTH - 2 * (attackPower + JAB_POWER) - (attackPower + FINISHER_POWER), grunt.Health);
		Assert.True(grunt.IsInState(ActionType.Slammed) || grunt.IsInState(ActionType.KnockedDown));

		TestGame.Frames(120);
		for (int i = 0; i < 10 && grunt.Health > 0; i++)
		{
			Press(pad, InputControlType.Action3, 30);
		}
		TestGame.Frames(5);

		Assert.Equal(0, grunt.Health);
		KillEvent kill = Assert.Single(kills);
		Assert.Same(player, kill.Killer);
		Assert.Same(grunt, kill.Victim);
	}
	#endregion
}

using System;
using System.IO;
using System.Reflection;
using Briralio;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Achievements (unlocked on the records, saved, their perks) and the leaderboards of the modes.
/// </summary>
public class AchievementsTests
{
	#region Helpers
	private static AchievementProvider Achievements { get { return ServiceLocator<AchievementProvider>.GetService(); } }

	private static RecordsProvider Records { get { return ServiceLocator<RecordsProvider>.GetService(); } }

	/// <summary>
	/// Quits and starts again on the same data folder.
	/// </summary>
	private static void Restart(params GameObject[] parentlessPrefabs)
	{
		string dataFolder = Application.persistentDataPath;
		TestGame.Reset();
		Application.persistentDataPath = dataFolder;
		TestGame.Boot(parentlessPrefabs);
	}

	private static void Kill(EntityType type, int count)
	{
		for (int i = 0; i < count; i++)
			Records.TallyKillStat(type);
	}

	/// <summary>
	/// The scene's notification queue, with one slot.
	/// </summary>
	private static GameObject NewNotificationQueuePrefab()
	{
		GameObject root = EngineLoop.NewPrefab("Notifications");
		GameObject slot = TestGame.NewChild(root, "Notification");
		HUDNotification notification = slot.AddComponent<HUDNotification>();
		TestGame.Set(notification, "m_icon", TestGame.NewChild(slot, "Icon").AddComponent<Image>());
		TestGame.Set(notification, "m_text", TestGame.NewChild(slot, "Text").AddComponent<Text>());
		TestGame.Set(notification, "subText", TestGame.NewChild(slot, "Sub Text").AddComponent<Text>());
		TestGame.Set(notification, "miscGraphics", new Graphic[0]);
		TestGame.Set(root.AddComponent<HUDNotificationQueue>(), "notifications", new[] { notification });
		return root;
	}

	private static GameObject NewLeaderboardManagerPrefab()
	{
		GameObject go = EngineLoop.NewPrefab("Leaderboard Manager");
		go.AddComponent<LeaderboardManager>();
		return go;
	}

	/// <summary>
	/// An entity's prefab root: its avatar, drawn by a child sprite.
	/// </summary>
	private static GameObject NewAvatarPrefab(string name)
	{
		GameObject go = EngineLoop.NewPrefab(name);
		TestGame.Set(go.AddComponent<Avatar>(), "spriteRenderer", TestGame.NewChild(go, "Graphic").AddComponent<SpriteRenderer>());
		return go;
	}

	/// <summary>
	/// A prop of the given type and health in the scene.
	/// </summary>
	private static Prop NewProp(EntityType type, int health)
	{
		GameObject go = NewAvatarPrefab(type.ToString());
		Prop prop = go.AddComponent<Prop>();
		TestGame.Set(prop, "entityType", type);
		TestGame.Set(prop, "health", health);
		prop = UnityEngine.Object.Instantiate(prop);
		TestGame.Frames(1);
		return prop;
	}

	/// <summary>
	/// A player character, tagged as the player prefabs are.
	/// </summary>
	private static Player NewPlayer(string name)
	{
		GameObject go = NewAvatarPrefab(name);
		go.tag = "Player";
		go.AddComponent<Rigidbody2D>();
		Player player = go.AddComponent<Player>();
		player = UnityEngine.Object.Instantiate(player);
		TestGame.Frames(1);
		return player;
	}
	#endregion

	#region Jobs
	[Fact]
	public void Explore()
	{
		TestGame.Reset();
		TestGame.Boot(NewNotificationQueuePrefab(), NewLeaderboardManagerPrefab());
		Prop beaver = NewProp(EntityType.Beaver, 10);
		Player grey = NewPlayer("Grey");
		beaver.Hit(new DamageInfo(grey, beaver, 1));
		Assert.Equal(9, beaver.Health);
		Kill(EntityType.Beaver, 100);
		TestGame.Frames(3);
		Assert.True(Achievements.IsUnlocked(AchievementID.KILL_BEAVERS));
		beaver.Hit(new DamageInfo(grey, beaver, 1));
		Assert.Equal(6, beaver.Health);
		HUDNotification n = UnityEngine.Object.FindObjectOfType<HUDNotification>();
		Assert.True(n.enabled);
		System.Console.Error.WriteLine(TestGame.Log);
	}
	#endregion
}

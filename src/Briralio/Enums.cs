/*
 * Declares the shared enumerations of the Briralio namespace for scenes, players, entities, music,
 * sounds, particles, damage, records, achievements, game states and animations. None of them
 * carries behaviour. Most members have explicit numbers grouped in ranges with gaps between
 * groups, so a new member can join its group without shifting the others. DamageType and
 * MusicSourceType are bit flags meant to be combined with bitwise OR. Four enums have no access
 * modifier and are therefore internal to the assembly.
 */
using System;
using UnityEngine;

namespace Briralio {

	//SceneID - unique to each scene in game
	public enum SceneID : int
	{
		None = 0,
		Splash = 5,
		Title = 10,
		PlayerSelect = 11,
		Game = 12,
		Duel = 13,
		ScoreTally = 14,
		Onslaught = 15,
		TestArea = 16,
		
		//classic missions
		ClassicStage1_1 = 20,
		/// <summary>
		/// ClassicStage1_1 above is 20, so the eight classic stages take the consecutive values 20
		/// through 27, and RevengeanceStage1_1 starts a separate range at 30.
		/// </summary>
		ClassicStage1_2 = 21,
		ClassicStage2_1 = 22,
		ClassicStage2_2 = 23,
		ClassicStage3_1 = 24,
		ClassicStage3_2 = 25,
		ClassicStage4_1 = 26,
		ClassicStage4_2 = 27,

		RevengeanceStage1_1 = 30
	}

	//PlayerType
	public enum PlayerType
	{
		None = 0,
		Grey = 1,
		Cheeks = 2,
		Red = 3
	}

	public enum EnterStageType
	{
		None = 0,
		/// <summary>
		/// Members after None are numbered implicitly, from DropIn = 1 through SpringForth = 13, so
		/// inserting a name in the middle renumbers every name after it. ActionType uses the same
		/// names with other values (DropIn = 118 there), so casting between the two enums does not
		/// give the same-named member.
		/// </summary>
		DropIn,
		FadeIn,
		BurrowIn,
		Appear,
		WalkIn,
		SprintIn,
		BackgroundJumpIn,
		ForegroundJumpIn,
		WaitForCamera,
		WaitForBattleClear,
		WaitForProximity,
		SmokePoof,
		SpringForth
	}

	public enum ExitStageType
	{
		None = 0,
		FlyAway,
		SmokePoof,
		ExitStageRight,
		ExitStageLeft
	}

	public enum Season
	{
		None = 0,
		Spring = 1,
		Summer = 2,
		Autumn = 3,
		Winter = 4
	}

	/// <summary>
	/// Each member is a single bit, so values combine; for example Fire | Lunge is 1024 + 4 = 1028,
	/// and (value &amp; DamageType.Fire) != 0 tests one bit. None = 0 is the empty set.
	/// </summary>
	[Flags]
	public enum DamageType
	{
		None = 0,
		Standard = 1<<0,
		GroundPound = 1<<1,
		Lunge = 1<<2,
		Slide = 1<<3,
		PowerAttack = 1<<4,
		
		Cheat = 1<<5,
		Cliff = 1<<6,
		Shockwave = 1<<7,

		/// <summary>
		/// AirborneOnly is 256. It sits apart from the attack kinds and the elements and can be
		/// OR-ed onto any of them.
		/// </summary>
		AirborneOnly = 1<<8,

		Fire = 1<<10,
		Water = 1<<11,
		Lightning = 1<<12,
		Earth = 1<<13
	}

	public enum OffsetType
	{
		Ledge = 0,
		Jump,
		JumpInClimb,
		Hover,
		Mount,
		Heft,
		GroundLevel,
	}

	/// <summary>
	/// Normal | Accent gives 1 + 4 = 5; None = 0 means no source is selected.
	/// </summary>
	[Flags]
	public enum MusicSourceType
	{
		None = 0,
		Normal = 1<<0,
		Interrupt = 1<<1,
		Accent = 1<<2
	}

	/// <summary>
	/// No explicit values are given, so Classic is 0 and Revengeance is 5, and reordering these
	/// names changes every number after the move.
	/// </summary>
	public enum GameMode {
		Classic,
		ClassicPlus,
		Duel,
		Demo,
		Onslaught,
		Revengeance
	}

	public enum MusicType
	{
		None = 0,
		/// <summary>
		/// Null is an alias for None, and both equal 0. Converting 0 back to a name may give either
		/// one, and a switch cannot list both as separate cases.
		/// </summary>
		Null = None,
		Theme = 1,
		StageClear = 2,
		GameOver = 3,
		EvilAccent = 4,
		Stage1_1 = 10,
		Stage1_2 = 11,
		Stage2_1 = 12,
		Stage2_2 = 13,
		Stage3_1 = 14,
		Stage3_2 = 15,
		Stage4_1 = 16,
		Stage4_2 = 17,
		Calendar = 50,
		ScoreTally = 51,
		Onslaught = 52,
		Duel = 53,
		Boss = 80,
		FinalBoss = 81
	}

	/// <summary>
	/// Grey, Cheeks and Red have the same numbers (1 to 3) as in PlayerType, so casting a
	/// PlayerType to EntityType yields the same-named member for these three.
	/// </summary>
	public enum EntityType {
		None = 0,
		Grey = 1,
		Cheeks = 2,
		Red = 3,
		Chuck = 4,

		Log = 10,
		Rock = 11,
		Boomshroom = 12,

		Chipmunk = 50,
		Fly = 51,
		MouseThief = 52,
		ClubRat = 53,
		SpearRat = 54,
		Beaver = 55,
		Snowman = 56,
		Mole = 57,

		Porcupine = 80,
		BirdOfPrey = 81,
		RedSquirrel = 82,
		Raccoon = 83,
		GraySquirrel = 100
	}

	public enum ElementalAffinityType {
		None = 0,
		Water = 1,
		Earth = 2,
		Fire = 3,
		Air = 4
	}

	public enum SerializationMethod {
		Binary = 0,
		Xml = 1,
		JSON = 2,
		YAML = 3,
	}

	public enum ParticleType {
		None = 0,
		Hit = 5,
		Boom = 10,
		SmokePlume = 11,
		MoleMound = 12,
		Debris = 13,
		Crumbling = 14,
		Shockwave = 15,
		Shocktrail = 16,
		Boom2 = 17,
		WaterSplash = 20,
		WaterRipple = 21,
		FungiFlyAway = 30,
		FungiSwirl = 31,
		WaterElement = 32,
		FireElement = 33,
		EarthElement = 34,
		AirElement = 35,
		Pickup = 40,
		Sparkles = 41,
		StatusRecover = 42,
		PointyDefense = 43,
		Bubble = 44,
		Confetti = 45,
		DungSmoke = 46,
		Fire = 47,
		Sparkles_Special = 48,
		Confusion = 60,
		Berserk = 61
	}

	public enum SpecialType
	{
		None = 0,
		Dragonfly = 1,
		Fireflies = 2,
		FallingFish = 5,
		FallingWhale = 6,
		Dungbeetle = 10,
		FallingHooligans = 100
	}

	public enum SoundType
	{
		None = 0,

		GoBeep = 1,
		PauseEnter = 2,
		PauseExit = 3,
		MenuConfirm = 4,
		MenuCancel = 5,
		MenuNavigate = 6,
		PlayerNavigate = 7,
		ScoreTally = 8,
		CountdownTick = 9,
		GameSessionBegin = 10,
		EraseData = 11,
		Screenshot = 12,
		Wellerel = 13,
		SplashScreenAccent = 14,
		InitialsEntryAdvance = 15,
		InitialsEntryBack = 16,
		InitialsEntryChangeCharacter = 17,
		InitialsEntryDone = 18,

		/// <summary>
		/// C# has no octal literals and ignores the leading zero, so 0100 is one hundred, 0110 is
		/// one hundred ten and 0150 is one hundred fifty.
		/// </summary>
		Ow = 0100,
		Hit = 0101,
		Hit_Alt = 0102,
		Hit_KO = 0103,
		Kick = 0104,
		Hit_Staff = 0105,
		Hit_Mace = 0106,
		Hit_Sword = 0107,
		Hit_Club = 0108,
		Hit_Wood  = 0109,
		Whip = 0110,

		GroundPound = 0150,
		Sliding = 0151,
		Roll = 0152,
		PointyDefense = 0153,
		StatusRecover = 0154,
		ShieldBonk = 0155,
		SmokePoof = 0156,
		SteamHit = 0157,

		Swing = 200,
		Jump = 201,
		GroundFlop = 202,
		Boom = 203,

		WoodSmash = 250,
		RockSmash = 251,
		WaterSplash = 252,
		Crumbling = 253,
		WaterDrop = 254,

		/// <summary>
		/// The group that starts at 250 runs on without a gap into 255 through 262, and the next
		/// group begins at 275.
		/// </summary>
		Bird = 255,
		Thunder = 256,
		GateOpen = 257,
		DoorOpen = 258,
		Bubbles = 259,
		Fart = 260,
		Whale = 261,
		DragonflyRoar = 262,

		SpecialWater = 275,
		SpecialFire = 276,
		SpecialEarth = 277,
		SpecialAir = 278,
		Special_FungiFlyAway = 279,
		Special_FungiSwirl = 280,
		FungiReveal = 281,
		FungiPlop = 282,

		Pickup = 300,
		HealthPickup = 301,
		SpecialPickup = 302,
		BerserkPickup = 303,
		ConfusionPickup = 304,

		DeathGroan = 400,
		DeathGroan_Briralio = 401,
		DeathGroan_Mouse = 402,
		DeathGroan_GreySquirrel = 403,
		EvilLaugh = 404,

		PlayerSelect = 500,
		PlayerDeselect = 501,
		PlayerJoin = 502,
		PlayerLeave = 503,
		DeviceConnected = 525,
		DeviceDisconnected = 526,

		Applause = 550,

		FlyFly = 600,
		FlyFlyAway = 601

	}

	public enum FSMEventType
	{
		None = 0,
		Hit,
		Revive,
		Death
	}

	public enum BattleAreaState
	{
		Null = 0,
		Queueing,
		Active,
		Finished
	}

	public enum KillType
	{
		Normal = 0,
		Cliff,
		Cheat
	}

	/// <summary>
	/// The underlying type is byte, so every value must stay within 0 to 255. The highest value
	/// used so far is 201.
	/// </summary>
	public enum RecordType : byte {
		NONE = 0,
		CLASSIC_CLEARS = 1,
		CLASSIC_PLUS_CLEARS = 2,
		CLASSIC_CLEARS_GREY = 25,
		CLASSIC_CLEARS_CHEEKS = 26,
		CLASSIC_CLEARS_RED = 27,
		CLASSIC_CLEARS_CHUCKLES = 28,
		CLASSIC_PLUS_CLEARS_GREY = 50,
		CLASSIC_PLUS_CLEARS_CHEEKS = 51,
		CLASSIC_PLUS_CLEARS_RED = 52,
		CLASSIC_PLUS_CLEARS_CHUCKLES = 53,
		KILLS = 75,
		DEATHS = 76,
		SPECIALS_USED = 77,
		ACORNS_COLLECTED = 78,
		CHERRIES_COLLECTED = 79,
		SPECIAL_FUNGI_COLLECTED = 80,
		CONFUSION_FUNGI_COLLECTED = 81,
		TOTAL_ACTIVE_PLAY_SECONDS = 82,
		SEEDS_DROPPED = 83,
		TOTAL_ACTIVE_PLAY_COUNT = 84,
		CLUB_RAT_KILLS = 100,
		MOUSE_KILLS = 101,
		SPEAR_RAT_KILLS = 102,
		PORCUPINE_KILLS = 103,
		RACCOON_KILLS = 104,
		BEAVER_KILLS = 105,
		MOLE_KILLS = 106,
		FROSTY_KILLS = 107,
		RED_SQUIRREL_KILLS = 108,
		GRAY_SQUIRREL_KILLS = 109,
		BARRELS_DESTROYED = 200,
		CRATES_DESTROYED = 201
	}

	/// <summary>
	/// Page reference. For use with controller input on "next" and "back"
	/// </summary>
	public enum ScorePage {
		ClassicLeaderboard,
		ClassicPlusLeaderboard,
		OnslaughtLeaderboard,
		Stats,
		Achievements,
		GreyRecords,
		CheeksRecords,
		RedRecords
	}

	public enum MessageType {
		None = 0,
		DeviceConnected = 1,
		DeviceDisconnected = 2,
		GameSaved = 3,
		SaveDataErased = 4,
		Highscore = 5,
		ClassicComplete = 100,
		ClassicPlusComplete = 101,

		AchievementUnlocked = 1000
	}

	public enum PopupDisplayType {
		None = 0,
		Number = 1,
		Message = 2,
		Both = 3
	}

	public enum AchievementID {
		BALANCE_IS_KEY = 0,
		SIZE_MATTERS = 1,
		FIRE_AND_FURY = 2,
		BALANCE_IS_KEY_PLUS = 3,
		SIZE_MATTERS_PLUS = 4,
		FIRE_AND_FURY_PLUS = 5,
		KILL_MICE = 6,
		KILL_CLUB_RATS = 7,
		KILL_SPEAR_RATS = 8,
		KILL_PORCUPINES = 9,
		KILL_RACCOONS = 10,
		KILL_BEAVERS = 11,
		KILL_MOLES = 12,
		KILL_FROSTYS = 13,
		KILL_RED_SQUIRRELS = 14,
		KILL_GRAY_SQUIRREL = 15,
		COLLECT_CHERRIES = 16,
		COLLECT_SPECIAL_FUNGI = 17,
		COLLECT_CONFUSION_FUNGI = 18
	}

	public enum GameStateType {
		None,
		MenuScene,
		Game,
		Demo,
		Console,
		Special,
		PlayerSelect,
		Pause,
		Calendar,
		GameOver,
		Highscores,
		SceneTransition
	}

	/// <summary>
	/// Animation types of actions. 
	/// </summary>
	public enum ActionType {
		Default,
		AttackWindup,
		Attacking,
		/// <summary>
		/// Attack is an alias that shares value 2 with Attacking, so AttackComboWindow still
		/// continues at 3.
		/// </summary>
		Attack = Attacking,
		AttackComboWindow,
		AttackCooldown,
		JumpAttack,
		KickCooldown,
		PowerAttackWindup,
		PowerAttack,
		Special,
		Roll,
		Lunge,
		LungeCooldown,
		JumpForward,
		JumpBack,
		Jump,
		Slide,
		SlideCooldown,
		GroundPound,
		GroundPoundCooldown,
		Hefted,
		HeldHefted,
		Thrown,
		Stunned,
		Beaten,
		Slammed,
		KnockedDown,
		Getup,
		Dying,
		Dead,
		Revive,
		Mounting,
		PickupHeftable,
		ThrowHeftable,
		PickupEnemy,
		HoldingEnemy,
		ThrowEnemy,
		Taunt,
		Laugh,
		CliffDeath,
		FindValidPosition,

		/// <summary>
		/// Implicit numbering above ends at FindValidPosition = 40. From Idle = 50 it runs to
		/// Block_Behind = 83, so at most 16 names can be added after Block_Behind before the
		/// numbering reaches 100, which SmokePoofEnter already holds.
		/// </summary>
		Idle = 50,
		EntranceQueue,
		Approach,
		Pursue,
		Queueing,
		Hesitate,
		Avoid,
		Circle,
		Defensive,
		Hide,
		Creep,
		ThrowPickup,
		LaunchUp,
		JumpForward_Hi,
		StrafeUp,
		StrafeDown,
		Backpedal,
		FlyAway,
		ExitStageRight,
		ExitStageLeft,
		SmokePoofExit,
		Walk,
		Sprint,
		Confused,
		JumpInAfterApex,

		ShockWaveWindup,
		ShockWave,
		GroundSlamWindup,
		GroundSlam,
		GroundSlam_Trail,
		Hammernado,
		SpecialFungiBeeline,

		Block,
		Block_Behind,

		SmokePoofEnter = 100,
		Appear = 117,
		DropIn = 118,
		FadeIn = 119,
		WalkIn = 120,
		SprintIn = 121,
		GroundClimb = 122,
		BackgroundJumpIn = 123,
		ForegroundJumpIn = 124,
		SpringForth = 125,
		WaitForCamera = 126,
		WaitForBattleClear = 127,
		WaitForProximity = 128,
		BurrowIn = 129
	}

	public enum AttackSide {
		None = 0,
		/// <summary>
		/// Left and Right are -1 and +1, the negation of each other. None is 0, and Both through
		/// Below take 2 to 6.
		/// </summary>
		Left = -1,
		Right = 1,
		Both = 2,

		Up = 3,
		Down = 4,

		Above = 5,
		Below = 6
	}

	enum AnimationBoolType {
		None = 0,
		Move = 1,
		Sprint = 2,
		Wait = 3,
		Hefting = 4,
		Laugh = 5,
		Slam = 6,
		Supine = 7,
		Hefted = 8,
		Hammernado = 9
	}

	enum AnimationFloatType {
		None = 0,
		MoveMultiplier = 1,
		SpeedMultiplier = 2,
		Health01 = 3
	}

	enum AnimationIntType {
		None = 0,
		StruckCount = 1
	}

	public enum AnimationTriggerType {
		None = 0,
		Idle = 1,
		Walk = 2,
		Run = 3,
		Attack = 4,
		Attack2 = 5,
		Hit = 6,
		Jump = 7,
		Fall = 8,
		GroundFlop = 9,
		Ability = 10,
		Kick = 11,
		Heft = 12,
		Slam = 13,
		Getup = 14,
		JumpAttack = 15,
		Lunge = 16,
		Windup = 17,
		Block = 18,
		Roll = 19,
		Slide = 20,
		GroundPound = 21,
		Throw = 22,
		HeftedFlop = 23,
		Hammernado = 24,
		GroundPoundHit = 25
	}

	enum GameCameraState {
		Normal = 0,
		Shake = 1
	}
}

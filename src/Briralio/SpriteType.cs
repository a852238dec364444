/*
 * Sprite identifiers grouped by numeric range: characters below 50, interface icons from 50,
 * pickups from 100, enemies from 1000, and clear badges and counters from 10000.
 */
namespace Briralio {
	public enum SpriteType {
		None = 0,
		Grey = 1,
		Cheeks = 2,
		Red = 3,
		Chuckles = 4,
		/// <summary>
		/// Interface icons begin at 50, leaving a gap after the characters.
		/// </summary>
		ControllerAdd = 50,
		ControllerRemove = 51,
		Lock = 52,
		Cursor = 53,
		CursorClick = 54,
		Floppy = 55,
		Cherry = 100,
		SpecialFungi = 101,
		ConfusionFungi = 102,
		Acorn = 103,
		Acorn_Golden = 104,
		ClubRat = 1000,
		SpearRat = 1001,
		Mouse = 1002,
		Porcupine = 1003,
		Raccoon = 1004,
		Beaver = 1005,
		Mole = 1006,
		Frosty = 1007,
		RedSquirrel = 1008,
		GraySquirrel = 1009,
		ClassicCleared = 10000,
		ClassicPlusCleared = 10001,
		ClassicPlusClears_Grey = 10002,
		ClassicPlusClears_Cheeks = 10003,
		ClassicPlusClears_Red = 10004,
		ClassicPlusClears_Chuckles = 10005,
		/// <summary>
		/// Counter icons begin at 10100, a separate block from the clear badges.
		/// </summary>
		Kills = 10100,
		Deaths = 10101,
		SpecialsUsed = 10102,
	}
}

/*
 * Converts between LevelId values and level name strings in both directions, and both switches use
 * one set of string constants so the two mappings stay in step. Every id that GetLevelName names
 * maps back to itself through GetLevelId.
 */
namespace FendaTo.TextQuest {
	public static class Scenes {
		/// <summary>
		/// Declared const so that GetLevelId can use them as case labels, because a C# string
		/// switch needs compile-time constants.
		/// </summary>
		public const string MainMenu = "Main Menu";
		public const string Tutorial = "Tutorial";
		public const string Castle = "Castle";
		public const string Sewers = "Sewers";
		public const string SewerCombat = "Sewer Combat";
		public const string Plains = "Plains";
		public const string Cabin = "Cabin";
		public const string NodWoods = "Nod Woods";
		public const string HerosGrove = "Heros Grove";
		public const string Canyon = "Canyon";
		public const string Caves = "Caves";
        public const string TerraLacus = "Terra Lacus";
        public const string MagmaRiver = "Magma River";
        public const string SubError = "Sub Error";
        public const string UndercastleMoat = "Undercastle Moat";
        public const string Undercastle = "Undercastle";
        public const string UndercastleThroneRoom = "Undercastle Throne Room";
        public const string UndercastleTreasury = "Undercastle Treasury";
        public const string CastleExit = "Castle Exit";

		/// <summary>
		/// Returns null for LevelId.None and for any id without a case. Example:
		/// LevelId.Undercastle_Throne gives "Undercastle Throne Room", and GetLevelId turns that
		/// string back into LevelId.Undercastle_Throne.
		/// </summary>
		public static string GetLevelName(LevelId level) {

			switch (level) {
			case LevelId.MainMenu:
				return MainMenu;
			case LevelId.Tutorial:
				return Tutorial;
			case LevelId.Castle:
				return Castle;
			case LevelId.Sewers:
				return Sewers;
			case LevelId.SewerCombat:
				return SewerCombat;
			case LevelId.Plains:
				return Plains;
			case LevelId.Cabin:
				return Cabin;
			case LevelId.NodWoods:
				return NodWoods;
			case LevelId.HerosGrove:
				return HerosGrove;
			case LevelId.Canyon:
				return Canyon;
			case LevelId.Caves:
				return Caves;
            // The LevelId members here use underscores and the constants do not, and each pair is
            // matched by hand, so a new level needs a case in both switches.
            case LevelId.Magma_River:
                return MagmaRiver;
            case LevelId.Terra_Lacus:
                return TerraLacus;
            case LevelId.Sub_Error:
                return SubError;
            case LevelId.Undercastle_Moat:
                return UndercastleMoat;
            case LevelId.Undercastle:
                return Undercastle;
            case LevelId.Undercastle_Throne:
                return UndercastleThroneRoom;
            case LevelId.Undercastle_Treasury:
                return UndercastleTreasury;
            case LevelId.CastleExit:
                return CastleExit;
            // Demo End has no constant, so this literal and the matching case in GetLevelId must
            // be changed together to keep the round trip.
            case LevelId.Demo_End:
                return "Demo End";
			}

			return null;
		}

		/// <summary>
		/// The match is exact and case-sensitive. Any other name gives LevelId.None.
		/// </summary>
		public static LevelId GetLevelId(string levelName) {

			// A null name matches no case and falls through to LevelId.None.
			switch (levelName) {
			case MainMenu:
				return LevelId.MainMenu;
			case Tutorial:
				return LevelId.Tutorial;
			case Castle:
				return LevelId.Castle;
			case Sewers:
				return LevelId.Sewers;
			case SewerCombat:
				return LevelId.SewerCombat;
			case Plains:
				return LevelId.Plains;
			case Cabin:
				return LevelId.Cabin;
			case NodWoods:
				return LevelId.NodWoods;
			case HerosGrove:
				return LevelId.HerosGrove;
			case Canyon:
				return LevelId.Canyon;
			case Caves:
				return LevelId.Caves;
            case MagmaRiver:
                return LevelId.Magma_River;
            case TerraLacus:
                return LevelId.Terra_Lacus;
            case SubError:
                return LevelId.Sub_Error;
            case UndercastleMoat:
                return LevelId.Undercastle_Moat;
            case Undercastle:
                return LevelId.Undercastle;
            case UndercastleThroneRoom:
                return LevelId.Undercastle_Throne;
            case UndercastleTreasury:
                return LevelId.Undercastle_Treasury;
            case CastleExit:
                return LevelId.CastleExit;
            case "Demo End":
                return LevelId.Demo_End;
			}

			return LevelId.None;
		}
	}
}

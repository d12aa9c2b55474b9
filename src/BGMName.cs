	/// <summary>
	/// Holds the background music asset names as string constants, each equal to its own
	/// identifier, so code can name a track without a loose literal. The names array repeats every
	/// constant in declaration order, giving one list to iterate when all tracks' assets are needed
	/// at once. A new track has to be added both as a constant and to names.
	/// </summary>
	public class BGMName
	{
		public const string battle01 = "battle01";
		public const string bgm_battle_01 = "bgm_battle_01";
		public const string bgm_battle_02 = "bgm_battle_02";
		public const string bgm_battle_03 = "bgm_battle_03";
		public const string bgm_battle_04 = "bgm_battle_04";
		public const string bgm_battle_05 = "bgm_battle_05";
		public const string bgm_battle_06 = "bgm_battle_06";
		public const string bgm_battle_07 = "bgm_battle_07";
		public const string bgm_battle_08 = "bgm_battle_08";
		public const string bgm_battle_win01 = "bgm_battle_win01";
		public const string bgm_ev_clan_title = "bgm_ev_clan_title";
		public const string bgm_ev_fes01 = "bgm_ev_fes01";
		public const string bgm_ev_heiwa = "bgm_ev_heiwa";
		public const string bgm_ev_maintheme = "bgm_ev_maintheme";
		public const string bgm_ev_normal = "bgm_ev_normal";
		public const string bgm_ev_sad = "bgm_ev_sad";
		public const string bgm_ev_unrest = "bgm_ev_unrest";
		public const string bgm_home = "bgm_home";
		public const string bgm_room = "bgm_room";
		public const string bgm_summon = "bgm_summon";
		public const string bgm_tsuioku = "bgm_tsuioku";
		public const string bgm_world = "bgm_world";

		// for easy access to assets
		public static readonly string[] names = new string[] {
			battle01,
			bgm_battle_01,
			bgm_battle_02,
			bgm_battle_03,
			bgm_battle_04,
			bgm_battle_05,
			bgm_battle_06,
			bgm_battle_07,
			bgm_battle_08,
			bgm_battle_win01,
			bgm_ev_clan_title,
			bgm_ev_fes01,
			bgm_ev_heiwa,
			bgm_ev_maintheme,
			bgm_ev_normal,
			bgm_ev_sad,
			bgm_ev_unrest,
			bgm_home,
			bgm_room,
			bgm_summon,
			bgm_tsuioku,
			bgm_world
		};
		
	}

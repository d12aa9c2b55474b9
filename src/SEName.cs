/// <summary>
/// Declares a catalogue of 1756 string keys as public constants, then lists them again in the
/// static array names so the whole set can be walked at run time. The constants hold no logic. Code
/// that writes SEName.x instead of typing the literal gets a compile error on a misspelt
/// identifier, where a misspelt literal would still compile. Because they are const, each value is
/// embedded in the calling code when that code is compiled, so editing a value here reaches only
/// callers that are rebuilt. The array is built by the type's static initializer, which reading a
/// constant never runs, and the two listings must be kept in step by hand.
/// </summary>
public class SEName
{
	
	/// <summary>
	/// Starts the se_battleunit block: 85 keys of the form se_battleunit_NNNN_attack, where NNNN is
	/// four digits and every key ends in _attack. As in the rest of the class, keys are laid out in
	/// ordinal (character-code) order of their values. For digit runs of equal length that matches
	/// numeric order: 1414 precedes 1422, and the step from 1422 to 2023 simply follows the first
	/// digit. Keeping that order when inserting makes the matching slot in names easy to find,
	/// since the array repeats this sequence.
	/// </summary>
	public const string se_battleunit_1013_attack="se_battleunit_1013_attack";
	public const string se_battleunit_1021_attack="se_battleunit_1021_attack";
	public const string se_battleunit_1022_attack="se_battleunit_1022_attack";
	public const string se_battleunit_1023_attack="se_battleunit_1023_attack";
	public const string se_battleunit_1024_attack="se_battleunit_1024_attack";
	public const string se_battleunit_1031_attack="se_battleunit_1031_attack";
	public const string se_battleunit_1112_attack="se_battleunit_1112_attack";
	public const string se_battleunit_1113_attack="se_battleunit_1113_attack";
	public const string se_battleunit_1114_attack="se_battleunit_1114_attack";
	public const string se_battleunit_1124_attack="se_battleunit_1124_attack";
	public const string se_battleunit_1131_attack="se_battleunit_1131_attack";
	public const string se_battleunit_1212_attack="se_battleunit_1212_attack";
	public const string se_battleunit_1213_attack="se_battleunit_1213_attack";
	public const string se_battleunit_1221_attack="se_battleunit_1221_attack";
	public const string se_battleunit_1311_attack="se_battleunit_1311_attack";
	public const string se_battleunit_1312_attack="se_battleunit_1312_attack";
	public const string se_battleunit_1313_attack="se_battleunit_1313_attack";
	public const string se_battleunit_1314_attack="se_battleunit_1314_attack";
	public const string se_battleunit_1321_attack="se_battleunit_1321_attack";
	public const string se_battleunit_1322_attack="se_battleunit_1322_attack";
	public const string se_battleunit_1323_attack="se_battleunit_1323_attack";
	public const string se_battleunit_1324_attack="se_battleunit_1324_attack";
	public const string se_battleunit_1411_attack="se_battleunit_1411_attack";
	public const string se_battleunit_1412_attack="se_battleunit_1412_attack";
	public const string se_battleunit_1413_attack="se_battleunit_1413_attack";
	public const string se_battleunit_1414_attack="se_battleunit_1414_attack";
	public const string se_battleunit_1422_attack="se_battleunit_1422_attack";
	/// <summary>
	/// The 2xxx range holds 19 keys, 2023 to 2422, after 27 keys in the 1xxx range (1013 to 1422).
	/// The numbers are sparse in both ranges, so a neighbouring key cannot be derived by adding one
	/// to a number.
	/// </summary>
	public const string se_battleunit_2023_attack="se_battleunit_2023_attack";
	public const string se_battleunit_2024_attack="se_battleunit_2024_attack";
	public const string se_battleunit_2031_attack="se_battleunit_2031_attack";
	public const string se_battleunit_2032_attack="se_battleunit_2032_attack";
	public const string se_battleunit_2111_attack="se_battleunit_2111_attack";
	public const string se_battleunit_2114_attack="se_battleunit_2114_attack";
	public const string se_battleunit_2212_attack="se_battleunit_2212_attack";
	public const string se_battleunit_2213_attack="se_battleunit_2213_attack";
	public const string se_battleunit_2233_attack="se_battleunit_2233_attack";
	public const string se_battleunit_2311_attack="se_battleunit_2311_attack";
	public const string se_battleunit_2312_attack="se_battleunit_2312_attack";
	public const string se_battleunit_2313_attack="se_battleunit_2313_attack";
	public const string se_battleunit_2314_attack="se_battleunit_2314_attack";
	public const string se_battleunit_2321_attack="se_battleunit_2321_attack";
	public const string se_battleunit_2322_attack="se_battleunit_2322_attack";
	public const string se_battleunit_2412_attack="se_battleunit_2412_attack";
	public const string se_battleunit_2413_attack="se_battleunit_2413_attack";
	public const string se_battleunit_2414_attack="se_battleunit_2414_attack";
	public const string se_battleunit_2422_attack="se_battleunit_2422_attack";
	/// <summary>
	/// The 3xxx range holds 26 keys, 3012 to 3424. Five of them (3013, 3022, 3112, 3121 and 3211)
	/// reappear as the last four digits of se_chip_93xxx keys below. The code declares no link
	/// between the two, so renaming one side leaves the other unchanged.
	/// </summary>
	public const string se_battleunit_3012_attack="se_battleunit_3012_attack";
	public const string se_battleunit_3013_attack="se_battleunit_3013_attack";
	public const string se_battleunit_3021_attack="se_battleunit_3021_attack";
	public const string se_battleunit_3022_attack="se_battleunit_3022_attack";
	public const string se_battleunit_3034_attack="se_battleunit_3034_attack";
	public const string se_battleunit_3112_attack="se_battleunit_3112_attack";
	public const string se_battleunit_3113_attack="se_battleunit_3113_attack";
	public const string se_battleunit_3121_attack="se_battleunit_3121_attack";
	public const string se_battleunit_3124_attack="se_battleunit_3124_attack";
	public const string se_battleunit_3132_attack="se_battleunit_3132_attack";
	public const string se_battleunit_3133_attack="se_battleunit_3133_attack";
	public const string se_battleunit_3211_attack="se_battleunit_3211_attack";
	public const string se_battleunit_3221_attack="se_battleunit_3221_attack";
	public const string se_battleunit_3223_attack="se_battleunit_3223_attack";
	public const string se_battleunit_3232_attack="se_battleunit_3232_attack";
	public const string se_battleunit_3234_attack="se_battleunit_3234_attack";
	public const string se_battleunit_3311_attack="se_battleunit_3311_attack";
	public const string se_battleunit_3312_attack="se_battleunit_3312_attack";
	public const string se_battleunit_3321_attack="se_battleunit_3321_attack";
	public const string se_battleunit_3323_attack="se_battleunit_3323_attack";
	public const string se_battleunit_3324_attack="se_battleunit_3324_attack";
	public const string se_battleunit_3411_attack="se_battleunit_3411_attack";
	public const string se_battleunit_3413_attack="se_battleunit_3413_attack";
	public const string se_battleunit_3414_attack="se_battleunit_3414_attack";
	public const string se_battleunit_3422_attack="se_battleunit_3422_attack";
	public const string se_battleunit_3424_attack="se_battleunit_3424_attack";
	/// <summary>
	/// The 4xxx range holds 9 keys, 4023 to 4424. Of these, 4023, 4032, 4133, 4233, 4311 and 4424
	/// reappear inside se_chip_94xxx keys, while 4224, 4411 and 4422 do not.
	/// </summary>
	public const string se_battleunit_4023_attack="se_battleunit_4023_attack";
	public const string se_battleunit_4032_attack="se_battleunit_4032_attack";
	public const string se_battleunit_4133_attack="se_battleunit_4133_attack";
	public const string se_battleunit_4224_attack="se_battleunit_4224_attack";
	public const string se_battleunit_4233_attack="se_battleunit_4233_attack";
	public const string se_battleunit_4311_attack="se_battleunit_4311_attack";
	public const string se_battleunit_4411_attack="se_battleunit_4411_attack";
	public const string se_battleunit_4422_attack="se_battleunit_4422_attack";
	public const string se_battleunit_4424_attack="se_battleunit_4424_attack";
	/// <summary>
	/// The last four battleunit keys, 5001 to 5004, are consecutive, unlike the sparse ranges
	/// above, and no se_chip_95xxx key shares their digits.
	/// </summary>
	public const string se_battleunit_5001_attack="se_battleunit_5001_attack";
	public const string se_battleunit_5002_attack="se_battleunit_5002_attack";
	public const string se_battleunit_5003_attack="se_battleunit_5003_attack";
	public const string se_battleunit_5004_attack="se_battleunit_5004_attack";
	/// <summary>
	/// Starts the se_chip block of 98 keys. Most numbers appear as an _attack key followed by a
	/// _magic key with the same number; attack sorts first because 'a' precedes 'm'. Some numbers
	/// have only one of the two: 1045, 1055, 1056, 1058, 1067, 1070 to 1072 and 1079 have only
	/// _attack, while 1062 and 1074 have only _magic. Code that builds a magic key from an attack
	/// key by swapping the suffix can therefore produce a value that is not declared here.
	/// </summary>
	public const string se_chip_1002_attack="se_chip_1002_attack";
	public const string se_chip_1002_magic="se_chip_1002_magic";
	public const string se_chip_1003_attack="se_chip_1003_attack";
	public const string se_chip_1003_magic="se_chip_1003_magic";
	/// <summary>
	/// For 1005 through 1010 the number is followed by a variant digit, _1_ or _2_, before the
	/// suffix. That gives four keys per number, in the order 1_attack, 1_magic, 2_attack, 2_magic,
	/// and 24 keys across the six numbers. None of these numbers has a key without the variant
	/// digit, so se_chip_1005_attack is not a declared value.
	/// </summary>
	public const string se_chip_1005_1_attack="se_chip_1005_1_attack";
	public const string se_chip_1005_1_magic="se_chip_1005_1_magic";
	public const string se_chip_1005_2_attack="se_chip_1005_2_attack";
	public const string se_chip_1005_2_magic="se_chip_1005_2_magic";
	public const string se_chip_1006_1_attack="se_chip_1006_1_attack";
	public const string se_chip_1006_1_magic="se_chip_1006_1_magic";
	public const string se_chip_1006_2_attack="se_chip_1006_2_attack";
	public const string se_chip_1006_2_magic="se_chip_1006_2_magic";
	public const string se_chip_1007_1_attack="se_chip_1007_1_attack";
	public const string se_chip_1007_1_magic="se_chip_1007_1_magic";
	public const string se_chip_1007_2_attack="se_chip_1007_2_attack";
	public const string se_chip_1007_2_magic="se_chip_1007_2_magic";
	public const string se_chip_1008_1_attack="se_chip_1008_1_attack";
	public const string se_chip_1008_1_magic="se_chip_1008_1_magic";
	public const string se_chip_1008_2_attack="se_chip_1008_2_attack";
	public const string se_chip_1008_2_magic="se_chip_1008_2_magic";
	public const string se_chip_1009_1_attack="se_chip_1009_1_attack";
	public const string se_chip_1009_1_magic="se_chip_1009_1_magic";
	public const string se_chip_1009_2_attack="se_chip_1009_2_attack";
	public const string se_chip_1009_2_magic="se_chip_1009_2_magic";
	public const string se_chip_1010_1_attack="se_chip_1010_1_attack";
	public const string se_chip_1010_1_magic="se_chip_1010_1_magic";
	public const string se_chip_1010_2_attack="se_chip_1010_2_attack";
	public const string se_chip_1010_2_magic="se_chip_1010_2_magic";
	/// <summary>
	/// 1011 returns to the plain NNNN form. It sorts after se_chip_1010_2_magic because the
	/// comparison is decided at the fourth digit of the number ('0' before '1'), before the variant
	/// part is ever reached.
	/// </summary>
	public const string se_chip_1011_attack="se_chip_1011_attack";
	public const string se_chip_1011_magic="se_chip_1011_magic";
	public const string se_chip_1015_attack="se_chip_1015_attack";
	public const string se_chip_1015_magic="se_chip_1015_magic";
	public const string se_chip_1016_attack="se_chip_1016_attack";
	public const string se_chip_1016_magic="se_chip_1016_magic";
	public const string se_chip_1017_attack="se_chip_1017_attack";
	public const string se_chip_1017_magic="se_chip_1017_magic";
	public const string se_chip_1018_attack="se_chip_1018_attack";
	public const string se_chip_1018_magic="se_chip_1018_magic";
	public const string se_chip_1021_attack="se_chip_1021_attack";
	public const string se_chip_1021_magic="se_chip_1021_magic";
	public const string se_chip_1023_attack="se_chip_1023_attack";
	public const string se_chip_1023_magic="se_chip_1023_magic";
	public const string se_chip_1026_attack="se_chip_1026_attack";
	public const string se_chip_1026_magic="se_chip_1026_magic";
	public const string se_chip_1030_attack="se_chip_1030_attack";
	public const string se_chip_1030_magic="se_chip_1030_magic";
	public const string se_chip_1032_attack="se_chip_1032_attack";
	public const string se_chip_1032_magic="se_chip_1032_magic";
	public const string se_chip_1034_attack="se_chip_1034_attack";
	public const string se_chip_1034_magic="se_chip_1034_magic";
	public const string se_chip_1045_attack="se_chip_1045_attack";
	public const string se_chip_1047_attack="se_chip_1047_attack";
	public const string se_chip_1047_magic="se_chip_1047_magic";
	public const string se_chip_1049_attack="se_chip_1049_attack";
	public const string se_chip_1049_magic="se_chip_1049_magic";
	public const string se_chip_1050_attack="se_chip_1050_attack";
	public const string se_chip_1050_magic="se_chip_1050_magic";
	public const string se_chip_1052_attack="se_chip_1052_attack";
	public const string se_chip_1052_magic="se_chip_1052_magic";
	public const string se_chip_1055_attack="se_chip_1055_attack";
	public const string se_chip_1056_attack="se_chip_1056_attack";
	public const string se_chip_1058_attack="se_chip_1058_attack";
	public const string se_chip_1062_magic="se_chip_1062_magic";
	public const string se_chip_1063_attack="se_chip_1063_attack";
	public const string se_chip_1063_magic="se_chip_1063_magic";
	public const string se_chip_1067_attack="se_chip_1067_attack";
	public const string se_chip_1070_attack="se_chip_1070_attack";
	public const string se_chip_1071_attack="se_chip_1071_attack";
	public const string se_chip_1072_attack="se_chip_1072_attack";
	public const string se_chip_1074_magic="se_chip_1074_magic";
	public const string se_chip_1079_attack="se_chip_1079_attack";
	/// <summary>
	/// The four-digit 9xxx keys run 9001 to 9006, with 9005 the only _magic key among them.
	/// se_chip_1079_attack precedes them because '1' sorts before '9' at the first digit; that
	/// agrees with numeric order here only because both numbers have four digits.
	/// </summary>
	public const string se_chip_9001_attack="se_chip_9001_attack";
	public const string se_chip_9002_attack="se_chip_9002_attack";
	public const string se_chip_9003_attack="se_chip_9003_attack";
	public const string se_chip_9004_attack="se_chip_9004_attack";
	public const string se_chip_9005_magic="se_chip_9005_magic";
	public const string se_chip_9006_attack="se_chip_9006_attack";
	/// <summary>
	/// From here the numbers have five digits: a leading 9 and then four more. Ordinal ordering
	/// puts se_chip_9006_attack before se_chip_91013_attack because the second characters compare
	/// as '0' before '1', not because 9006 is less than 91013. A number of any other length added
	/// here has to follow that character-by-character rule. After the leading 9, each of these
	/// numbers repeats a se_battleunit number above; for example, 91013 matches
	/// se_battleunit_1013_attack. The 91xxx run holds five such keys.
	/// </summary>
	public const string se_chip_91013_attack="se_chip_91013_attack";
	public const string se_chip_91112_attack="se_chip_91112_attack";
	public const string se_chip_91221_attack="se_chip_91221_attack";
	public const string se_chip_91311_attack="se_chip_91311_attack";
	public const string se_chip_91422_attack="se_chip_91422_attack";
	/// <summary>
	/// The 92xxx keys, 92024 to 92311, pair by digits with battleunit 2024, 2031, 2032, 2213 and
	/// 2311. Battleunit numbers such as 2023 have no 92-prefixed counterpart.
	/// </summary>
	public const string se_chip_92024_attack="se_chip_92024_attack";
	public const string se_chip_92031_attack="se_chip_92031_attack";
	public const string se_chip_92032_attack="se_chip_92032_attack";
	public const string se_chip_92213_attack="se_chip_92213_attack";
	public const string se_chip_92311_attack="se_chip_92311_attack";
	/// <summary>
	/// The 93xxx keys cover five numbers, 93013 to 93211, one for each of the five 3xxx battleunit
	/// numbers noted earlier.
	/// </summary>
	public const string se_chip_93013_attack="se_chip_93013_attack";
	public const string se_chip_93022_attack="se_chip_93022_attack";
	public const string se_chip_93112_attack="se_chip_93112_attack";
	public const string se_chip_93121_attack="se_chip_93121_attack";
	public const string se_chip_93211_attack="se_chip_93211_attack";
	/// <summary>
	/// The 94xxx keys close the chip block. The last one, se_chip_94424_attack, sorts before
	/// se_ef_Icicle because at the fourth character the 'c' of chip precedes the 'e' of ef.
	/// </summary>
	public const string se_chip_94023_attack="se_chip_94023_attack";
	public const string se_chip_94032_attack="se_chip_94032_attack";
	public const string se_chip_94133_attack="se_chip_94133_attack";
	public const string se_chip_94233_attack="se_chip_94233_attack";
	public const string se_chip_94311_attack="se_chip_94311_attack";
	public const string se_chip_94424_attack="se_chip_94424_attack";
	/// <summary>
	/// Starts the se_ef block of 161 keys. Icicle is the only token in this block with a capital
	/// letter, and it comes first because ordinal comparison puts uppercase 'I' (0x49) before every
	/// lowercase letter. A case-sensitive lookup of se_ef_icicle would not match this value. A
	/// case-insensitive sort would move it to after the h keys.
	/// </summary>
	public const string se_ef_Icicle="se_ef_Icicle";
	public const string se_ef_abyss="se_ef_abyss";
	public const string se_ef_accelerate="se_ef_accelerate";
	public const string se_ef_acidfall="se_ef_acidfall";
	public const string se_ef_allcover="se_ef_allcover";
	public const string se_ef_angetsukoudan="se_ef_angetsukoudan";
	public const string se_ef_armorbreak="se_ef_armorbreak";
	public const string se_ef_arrow_rain="se_ef_arrow_rain";
	public const string se_ef_assasinedge="se_ef_assasin edge";
	/// <summary>
	/// Several tokens appear both alone and in an extended form: azazel then azazelstrike,
	/// beelzebub then beelzebubhell, and further down samael, satanael and shisen with longer
	/// forms. The bare key sorts first because a string that is a prefix of another compares as
	/// smaller. This also means a prefix match on se_ef_azazel returns both keys.
	/// </summary>
	public const string se_ef_azazel="se_ef_azazel";
	public const string se_ef_azazelstrike="se_ef_azazelstrike";
	public const string se_ef_backhandblow="se_ef_backhandblow";
	public const string se_ef_beastclow="se_ef_beastclow";
	public const string se_ef_beelzebub="se_ef_beelzebub";
	public const string se_ef_beelzebubhell="se_ef_beelzebubhell";
	public const string se_ef_blastshot="se_ef_blastshot";
	public const string se_ef_bloodweapon="se_ef_bloodweapon";
	public const string se_ef_cherubimarrow="se_ef_cherubimarrow";
	public const string se_ef_circlerefre="se_ef_circlerefre";
	public const string se_ef_clossslash="se_ef_clossslash";
	public const string se_ef_counterstance="se_ef_counterstance";
	public const string se_ef_crescentmoon="se_ef_crescentmoon";
	public const string se_ef_crimsonflare="se_ef_crimsonflare";
	public const string se_ef_criticalrise="se_ef_criticalrise";
	public const string se_ef_crossreaper="se_ef_crossreaper";
	public const string se_ef_cure="se_ef_cure";
	public const string se_ef_cycloneswing="se_ef_cycloneswing";
	public const string se_ef_daiseijin="se_ef_daiseijin";
	/// <summary>
	/// dark, darkcurtain and darkdrive share the dark prefix. The curtain suffix recurs with fire,
	/// light, water and wind below, but only fire, water and wind also have mine and pillar forms.
	/// </summary>
	public const string se_ef_dark="se_ef_dark";
	public const string se_ef_darkcurtain="se_ef_darkcurtain";
	public const string se_ef_darkdrive="se_ef_darkdrive";
	public const string se_ef_daten="se_ef_daten";
	public const string se_ef_deathscythe="se_ef_deathscythe";
	public const string se_ef_detonationarrow="se_ef_detonationarrow";
	public const string se_ef_divineaura="se_ef_divineaura";
	public const string se_ef_doomjavelin="se_ef_doomjavelin";
	public const string se_ef_doublethrust="se_ef_doublethrust";
	public const string se_ef_drain="se_ef_drain";
	/// <summary>
	/// Starts a run of 22 keys whose token itself begins with e_, such as se_ef_e_blow1. Splitting
	/// these values on '_' yields four parts rather than three, so code that takes the third part
	/// as the whole token gets only e. blow, claw and thrust come in 1, 2 and w variants; dark,
	/// fire, holy, water and wind come in 1 and 2 only; confu, poison1 and tackle1 stand alone.
	/// </summary>
	public const string se_ef_e_blow1="se_ef_e_blow1";
	public const string se_ef_e_blow2="se_ef_e_blow2";
	/// <summary>
	/// The w variant follows 1 and 2 because lowercase 'w' has a higher character code than any
	/// digit. A new blow3 would therefore land between blow2 and bloww.
	/// </summary>
	public const string se_ef_e_bloww="se_ef_e_bloww";
	public const string se_ef_e_claw1="se_ef_e_claw1";
	public const string se_ef_e_claw2="se_ef_e_claw2";
	public const string se_ef_e_claww="se_ef_e_claww";
	public const string se_ef_e_confu="se_ef_e_confu";
	public const string se_ef_e_dark1="se_ef_e_dark1";
	public const string se_ef_e_dark2="se_ef_e_dark2";
	public const string se_ef_e_fire1="se_ef_e_fire1";
	public const string se_ef_e_fire2="se_ef_e_fire2";
	public const string se_ef_e_holy1="se_ef_e_holy1";
	public const string se_ef_e_holy2="se_ef_e_holy2";
	public const string se_ef_e_poison1="se_ef_e_poison1";
	public const string se_ef_e_tackle1="se_ef_e_tackle1";
	public const string se_ef_e_thrust1="se_ef_e_thrust1";
	public const string se_ef_e_thrust2="se_ef_e_thrust2";
	public const string se_ef_e_thrustw="se_ef_e_thrustw";
	public const string se_ef_e_water1="se_ef_e_water1";
	public const string se_ef_e_water2="se_ef_e_water2";
	public const string se_ef_e_wind1="se_ef_e_wind1";
	public const string se_ef_e_wind2="se_ef_e_wind2";
	/// <summary>
	/// echocast follows the e_ run even though its token also starts with e. After se_ef_e, the
	/// next characters compare '_' (0x5F) against 'c' (0x63), and the underscore is smaller. So
	/// every se_ef_e_ key precedes se_ef_echocast and se_ef_elixir.
	/// </summary>
	public const string se_ef_echocast="se_ef_echocast";
	public const string se_ef_elixir="se_ef_elixir";
	public const string se_ef_falconcircle="se_ef_falconcircle";
	public const string se_ef_falconkick="se_ef_falconkick";
	public const string se_ef_fastcast="se_ef_fastcast";
	public const string se_ef_feintdance="se_ef_feintdance";
	public const string se_ef_finalstrike="se_ef_finalstrike";
	/// <summary>
	/// fire, firecurtain, firemine, firepillar and fireslash sort with the bare token first and
	/// then by the first letter of the suffix: c, m, p, s.
	/// </summary>
	public const string se_ef_fire="se_ef_fire";
	public const string se_ef_firecurtain="se_ef_firecurtain";
	public const string se_ef_firemine="se_ef_firemine";
	public const string se_ef_firepillar="se_ef_firepillar";
	public const string se_ef_fireslash="se_ef_fireslash";
	public const string se_ef_fortress="se_ef_fortress";
	public const string se_ef_freezingarrow="se_ef_freezingarrow";
	public const string se_ef_fujin="se_ef_fujin";
	public const string se_ef_fullstomp="se_ef_fullstomp";
	public const string se_ef_gekkou="se_ef_gekkou";
	public const string se_ef_genei="se_ef_genei";
	public const string se_ef_gohou="se_ef_gohou";
	public const string se_ef_grandcross="se_ef_grandcross";
	public const string se_ef_grandnebula="se_ef_grandnebula";
	public const string se_ef_guillotine="se_ef_guillotine";
	public const string se_ef_headshot="se_ef_headshot";
	public const string se_ef_heal="se_ef_heal";
	public const string se_ef_heavensrow="se_ef_heavensrow";
	public const string se_ef_hiheal="se_ef_hiheal";
	public const string se_ef_homura="se_ef_homura";
	public const string se_ef_hyojin="se_ef_hyojin";
	public const string se_ef_hyosetsu="se_ef_hyosetsu";
	public const string se_ef_implosion="se_ef_implosion";
	public const string se_ef_jihad="se_ef_jihad";
	public const string se_ef_jikeireisyou="se_ef_jikeireisyou";
	public const string se_ef_joheki="se_ef_joheki";
	public const string se_ef_judgment="se_ef_judgment";
	public const string se_ef_kajin="se_ef_kajin";
	public const string se_ef_kubikari="se_ef_kubikari";
	public const string se_ef_lifecircle="se_ef_lifecircle";
	public const string se_ef_lightcurtain="se_ef_lightcurtain";
	/// <summary>
	/// lightning and lightningray follow lightcurtain because, at the sixth character of the token,
	/// the 'c' of lightcurtain is compared against the 'n' of lightning.
	/// </summary>
	public const string se_ef_lightning="se_ef_lightning";
	public const string se_ef_lightningray="se_ef_lightningray";
	public const string se_ef_maelstrom="se_ef_maelstrom";
	public const string se_ef_magicshield="se_ef_magicshield";
	public const string se_ef_manachanneling="se_ef_manachanneling";
	public const string se_ef_meditation="se_ef_meditation";
	public const string se_ef_meiten="se_ef_meiten";
	public const string se_ef_multlock="se_ef_multlock";
	public const string se_ef_neckedge="se_ef_neckedge";
	public const string se_ef_nightmaredoom="se_ef_nightmaredoom";
	public const string se_ef_onslaught="se_ef_onslaught";
	public const string se_ef_parry="se_ef_parry";
	public const string se_ef_pentathrust="se_ef_pentathrust";
	public const string se_ef_poison="se_ef_poison";
	public const string se_ef_powerheal="se_ef_powerheal";
	public const string se_ef_protection="se_ef_protection";
	public const string se_ef_pumpkinwars="se_ef_pumpkinwars";
	public const string se_ef_recover="se_ef_recover";
	/// <summary>
	/// regenbreak precedes regene_hp because the two values first differ at 'b' against 'e'.
	/// regene_hp, like arrow_rain earlier, has an underscore inside its token, so it splits into
	/// more than three parts on '_'.
	/// </summary>
	public const string se_ef_regenbreak="se_ef_regenbreak";
	public const string se_ef_regene_hp="se_ef_regene_hp";
	public const string se_ef_ryujin="se_ef_ryujin";
	public const string se_ef_sacramento="se_ef_sacramento";
	public const string se_ef_samael="se_ef_samael";
	public const string se_ef_samaelarrow="se_ef_samaelarrow";
	public const string se_ef_sanctuary="se_ef_sanctuary";
	public const string se_ef_satanael="se_ef_satanael";
	public const string se_ef_satanaelblade="se_ef_satanaelblade";
	public const string se_ef_seraphblade="se_ef_seraphblade";
	public const string se_ef_shadowreaper="se_ef_shadowreaper";
	public const string se_ef_shine="se_ef_shine";
	public const string se_ef_shinkeijin="se_ef_shinkeijin";
	public const string se_ef_shinma="se_ef_shinma";
	public const string se_ef_shisen="se_ef_shisen";
	public const string se_ef_shisenranbu="se_ef_shisenranbu";
	public const string se_ef_silencefist="se_ef_silencefist";
	public const string se_ef_sonicboom="se_ef_sonicboom";
	public const string se_ef_speedbreak="se_ef_speedbreak";
	public const string se_ef_spellmaximize="se_ef_spellmaximize";
	public const string se_ef_spinningarrow="se_ef_spinningarrow";
	public const string se_ef_spiralhell="se_ef_spiralhell";
	public const string se_ef_stoneskin="se_ef_stoneskin";
	public const string se_ef_suijouki="se_ef_suijouki";
	public const string se_ef_sworddance="se_ef_sworddance";
	public const string se_ef_tensei="se_ef_tensei";
	public const string se_ef_tenshi="se_ef_tenshi";
	public const string se_ef_tornadarrow="se_ef_tornadarrow";
	public const string se_ef_triplethrust="se_ef_triplethrust";
	public const string se_ef_trislash="se_ef_trislash";
	public const string se_ef_venomedge="se_ef_venomedge";
	public const string se_ef_venomstrike="se_ef_venomstrike";
	public const string se_ef_voltex="se_ef_voltex";
	public const string se_ef_vorpalblade="se_ef_vorpalblade";
	public const string se_ef_vorpaledge="se_ef_vorpaledge";
	/// <summary>
	/// water, watercurtain, watermine and waterpillar form the same four-key family as fire, and
	/// wind repeats it a few entries later. weaksymbol and weaponbreak sit between the two families
	/// because 'e' follows 'a' at the second letter of the token.
	/// </summary>
	public const string se_ef_water="se_ef_water";
	public const string se_ef_watercurtain="se_ef_watercurtain";
	public const string se_ef_watermine="se_ef_watermine";
	public const string se_ef_waterpillar="se_ef_waterpillar";
	public const string se_ef_weaksymbol="se_ef_weaksymbol";
	public const string se_ef_weaponbreak="se_ef_weaponbreak";
	public const string se_ef_wind="se_ef_wind";
	public const string se_ef_windcurtain="se_ef_windcurtain";
	public const string se_ef_windmine="se_ef_windmine";
	/// <summary>
	/// windpillar is the last se_ef key. se_ev_aldra follows because, at the fifth character, the
	/// 'v' of ev sorts after the 'f' of ef.
	/// </summary>
	public const string se_ef_windpillar="se_ef_windpillar";
	/// <summary>
	/// Starts the se_ev block of 82 keys. Numbered variants here use a single trailing digit with
	/// no separator (attack1, cut1 to cut3, run1 to run3). Under ordinal order a tenth variant
	/// named cut10 would sort between cut1 and cut2, and it would have to be placed there to keep
	/// the sequence.
	/// </summary>
	public const string se_ev_aldra="se_ev_aldra";
	public const string se_ev_appear="se_ev_appear";
	public const string se_ev_arrow="se_ev_arrow";
	public const string se_ev_arrowhit="se_ev_arrowhit";
	public const string se_ev_attack1="se_ev_attack1";
	public const string se_ev_attack2="se_ev_attack2";
	public const string se_ev_away="se_ev_away";
	public const string se_ev_belial="se_ev_belial";
	public const string se_ev_bird="se_ev_bird";
	public const string se_ev_blood="se_ev_blood";
	/// <summary>
	/// book_light has an underscore inside its token, as do carriage_stone, enemy_voice, memory_in
	/// and memory_out below. Code that recovers the token by splitting on '_' must rejoin the
	/// trailing parts.
	/// </summary>
	public const string se_ev_book_light="se_ev_book_light";
	public const string se_ev_break1="se_ev_break1";
	public const string se_ev_break2="se_ev_break2";
	public const string se_ev_carriage="se_ev_carriage";
	public const string se_ev_carriage_stone="se_ev_carriage_stone";
	public const string se_ev_change="se_ev_change";
	public const string se_ev_chara="se_ev_chara";
	public const string se_ev_charatext="se_ev_charatext";
	public const string se_ev_cheer="se_ev_cheer";
	public const string se_ev_cloud="se_ev_cloud";
	public const string se_ev_collapse="se_ev_collapse";
	public const string se_ev_cut1="se_ev_cut1";
	public const string se_ev_cut2="se_ev_cut2";
	public const string se_ev_cut3="se_ev_cut3";
	public const string se_ev_desert="se_ev_desert";
	public const string se_ev_desertwalk="se_ev_desertwalk";
	/// <summary>
	/// door is followed by door2 and door3, with no door1. The unnumbered key sorts first because
	/// it is a prefix of the other two.
	/// </summary>
	public const string se_ev_door="se_ev_door";
	public const string se_ev_door2="se_ev_door2";
	public const string se_ev_door3="se_ev_door3";
	public const string se_ev_down="se_ev_down";
	public const string se_ev_drop="se_ev_drop";
	public const string se_ev_earthquake="se_ev_earthquake";
	public const string se_ev_eat="se_ev_eat";
	public const string se_ev_enemy_voice="se_ev_enemy_voice";
	public const string se_ev_entrance="se_ev_entrance";
	/// <summary>
	/// fire1 to fire3 are followed by firestone, which sorts after them because lowercase 's' has a
	/// higher code than the digits '1' to '3'.
	/// </summary>
	public const string se_ev_fire1="se_ev_fire1";
	public const string se_ev_fire2="se_ev_fire2";
	public const string se_ev_fire3="se_ev_fire3";
	public const string se_ev_firestone="se_ev_firestone";
	public const string se_ev_fly="se_ev_fly";
	public const string se_ev_gacha="se_ev_gacha";
	public const string se_ev_ghost="se_ev_ghost";
	public const string se_ev_glass="se_ev_glass";
	public const string se_ev_horse="se_ev_horse";
	public const string se_ev_info="se_ev_info";
	public const string se_ev_insect1="se_ev_insect1";
	public const string se_ev_insect2="se_ev_insect2";
	public const string se_ev_key="se_ev_key";
	public const string se_ev_largesword="se_ev_largesword";
	public const string se_ev_light="se_ev_light";
	public const string se_ev_magma1="se_ev_magma1";
	public const string se_ev_magma2="se_ev_magma2";
	/// <summary>
	/// memory_in precedes memory_out because 'i' comes before 'o'. Each is a single key despite the
	/// underscore.
	/// </summary>
	public const string se_ev_memory_in="se_ev_memory_in";
	public const string se_ev_memory_out="se_ev_memory_out";
	public const string se_ev_mud="se_ev_mud";
	public const string se_ev_noise="se_ev_noise";
	public const string se_ev_punch="se_ev_punch";
	public const string se_ev_ray="se_ev_ray";
	public const string se_ev_referee="se_ev_referee";
	public const string se_ev_release="se_ev_release";
	public const string se_ev_rock="se_ev_rock";
	public const string se_ev_rose="se_ev_rose";
	public const string se_ev_run1="se_ev_run1";
	public const string se_ev_run2="se_ev_run2";
	public const string se_ev_run3="se_ev_run3";
	public const string se_ev_salute="se_ev_salute";
	public const string se_ev_sandwind="se_ev_sandwind";
	public const string se_ev_snail="se_ev_snail";
	public const string se_ev_spew="se_ev_spew";
	public const string se_ev_stage="se_ev_stage";
	public const string se_ev_sting="se_ev_sting";
	public const string se_ev_swordguard="se_ev_swordguard";
	public const string se_ev_thunder="se_ev_thunder";
	public const string se_ev_walk="se_ev_walk";
	public const string se_ev_war="se_ev_war";
	public const string se_ev_water1="se_ev_water1";
	public const string se_ev_water2="se_ev_water2";
	public const string se_ev_wilderness="se_ev_wilderness";
	public const string se_ev_wind1="se_ev_wind1";
	public const string se_ev_wind2="se_ev_wind2";
	public const string se_ev_wing="se_ev_wing";
	/// <summary>
	/// wither is the last se_ev key. The se_loginpoem block follows because, at the fourth
	/// character, the 'l' of loginpoem sorts after the 'e' of ev.
	/// </summary>
	public const string se_ev_wither="se_ev_wither";
	
	/// <summary>
	/// Starts the se_loginpoem block of 11 keys, each token a single lowercase run with no internal
	/// underscore. Nine of them end in a lowercase copy of a vo_ group token further down, for
	/// example gaikenbathi with vo_Bathi_ and togetsuamy with vo_Amy_. The code keeps no link
	/// between them, so renaming a voice group does not change these values.
	/// </summary>
	public const string se_loginpoem_clancorps="se_loginpoem_clancorps";
	public const string se_loginpoem_clanstart="se_loginpoem_clanstart";
	public const string se_loginpoem_gaikenbathi="se_loginpoem_gaikenbathi";
	public const string se_loginpoem_hensouforne="se_loginpoem_hensouforne";
	public const string se_loginpoem_jizanzaga="se_loginpoem_jizanzaga";
	public const string se_loginpoem_kinseimarch="se_loginpoem_kinseimarch";
	public const string se_loginpoem_konzankime="se_loginpoem_konzankime";
	public const string se_loginpoem_ryousuibarb="se_loginpoem_ryousuibarb";
	public const string se_loginpoem_seishobala="se_loginpoem_seishobala";
	public const string se_loginpoem_shukusaipaymo="se_loginpoem_shukusaipaymo";
	/// <summary>
	/// togetsuamy is the last se_ key. Every vo_ key follows it because 'v' sorts after 's'.
	/// </summary>
	public const string se_loginpoem_togetsuamy="se_loginpoem_togetsuamy";
	
	/// <summary>
	/// From here on, keys take the form vo_&lt;Token&gt;_&lt;category&gt;_&lt;NN&gt;, with a
	/// capitalised token and a two-digit number. The zero padding keeps ordinal and numeric order
	/// equal up to 99, so home_09 precedes home_10. The vo_Ado group has 62 keys: bazaar 01 to 03,
	/// home 01 to 10, kakeai 01 to 39, other 01 to 04, pv_01, rankup 01 to 02 and shop 01 to 03. It
	/// has no battle, chara, dl, skill or summon keys.
	/// </summary>
	public const string vo_Ado_bazaar_01="vo_Ado_bazaar_01";
	public const string vo_Ado_bazaar_02="vo_Ado_bazaar_02";
	public const string vo_Ado_bazaar_03="vo_Ado_bazaar_03";
	public const string vo_Ado_home_01="vo_Ado_home_01";
	public const string vo_Ado_home_02="vo_Ado_home_02";
	public const string vo_Ado_home_03="vo_Ado_home_03";
	public const string vo_Ado_home_04="vo_Ado_home_04";
	public const string vo_Ado_home_05="vo_Ado_home_05";
	public const string vo_Ado_home_06="vo_Ado_home_06";
	public const string vo_Ado_home_07="vo_Ado_home_07";
	public const string vo_Ado_home_08="vo_Ado_home_08";
	public const string vo_Ado_home_09="vo_Ado_home_09";
	public const string vo_Ado_home_10="vo_Ado_home_10";
	/// <summary>
	/// The 39 kakeai keys are the longest numbered run in vo_Ado. The El group below uses the same
	/// category with 43.
	/// </summary>
	public const string vo_Ado_kakeai_01="vo_Ado_kakeai_01";
	public const string vo_Ado_kakeai_02="vo_Ado_kakeai_02";
	public const string vo_Ado_kakeai_03="vo_Ado_kakeai_03";
	public const string vo_Ado_kakeai_04="vo_Ado_kakeai_04";
	public const string vo_Ado_kakeai_05="vo_Ado_kakeai_05";
	public const string vo_Ado_kakeai_06="vo_Ado_kakeai_06";
	public const string vo_Ado_kakeai_07="vo_Ado_kakeai_07";
	public const string vo_Ado_kakeai_08="vo_Ado_kakeai_08";
	public const string vo_Ado_kakeai_09="vo_Ado_kakeai_09";
	public const string vo_Ado_kakeai_10="vo_Ado_kakeai_10";
	public const string vo_Ado_kakeai_11="vo_Ado_kakeai_11";
	public const string vo_Ado_kakeai_12="vo_Ado_kakeai_12";
	public const string vo_Ado_kakeai_13="vo_Ado_kakeai_13";
	public const string vo_Ado_kakeai_14="vo_Ado_kakeai_14";
	public const string vo_Ado_kakeai_15="vo_Ado_kakeai_15";
	public const string vo_Ado_kakeai_16="vo_Ado_kakeai_16";
	public const string vo_Ado_kakeai_17="vo_Ado_kakeai_17";
	public const string vo_Ado_kakeai_18="vo_Ado_kakeai_18";
	public const string vo_Ado_kakeai_19="vo_Ado_kakeai_19";
	public const string vo_Ado_kakeai_20="vo_Ado_kakeai_20";
	public const string vo_Ado_kakeai_21="vo_Ado_kakeai_21";
	public const string vo_Ado_kakeai_22="vo_Ado_kakeai_22";
	public const string vo_Ado_kakeai_23="vo_Ado_kakeai_23";
	public const string vo_Ado_kakeai_24="vo_Ado_kakeai_24";
	public const string vo_Ado_kakeai_25="vo_Ado_kakeai_25";
	public const string vo_Ado_kakeai_26="vo_Ado_kakeai_26";
	public const string vo_Ado_kakeai_27="vo_Ado_kakeai_27";
	public const string vo_Ado_kakeai_28="vo_Ado_kakeai_28";
	public const string vo_Ado_kakeai_29="vo_Ado_kakeai_29";
	public const string vo_Ado_kakeai_30="vo_Ado_kakeai_30";
	public const string vo_Ado_kakeai_31="vo_Ado_kakeai_31";
	public const string vo_Ado_kakeai_32="vo_Ado_kakeai_32";
	public const string vo_Ado_kakeai_33="vo_Ado_kakeai_33";
	public const string vo_Ado_kakeai_34="vo_Ado_kakeai_34";
	public const string vo_Ado_kakeai_35="vo_Ado_kakeai_35";
	public const string vo_Ado_kakeai_36="vo_Ado_kakeai_36";
	public const string vo_Ado_kakeai_37="vo_Ado_kakeai_37";
	public const string vo_Ado_kakeai_38="vo_Ado_kakeai_38";
	public const string vo_Ado_kakeai_39="vo_Ado_kakeai_39";
	public const string vo_Ado_other_01="vo_Ado_other_01";
	public const string vo_Ado_other_02="vo_Ado_other_02";
	public const string vo_Ado_other_03="vo_Ado_other_03";
	public const string vo_Ado_other_04="vo_Ado_other_04";
	public const string vo_Ado_pv_01="vo_Ado_pv_01";
	/// <summary>
	/// rankup and shop, like bazaar, occur only in the Ado and El groups. None of the groups from
	/// Amy to Caym uses them.
	/// </summary>
	public const string vo_Ado_rankup_01="vo_Ado_rankup_01";
	public const string vo_Ado_rankup_02="vo_Ado_rankup_02";
	public const string vo_Ado_shop_01="vo_Ado_shop_01";
	public const string vo_Ado_shop_02="vo_Ado_shop_02";
	public const string vo_Ado_shop_03="vo_Ado_shop_03";
	
	/// <summary>
	/// vo_Amy has 45 keys and sets the layout that most later groups reuse: battle 01 to 06, chara
	/// 01 to 09, dl 01 to 02, home 01 to 20, other 01 to 04, pv_01, skill 01 to 02 and summon_01.
	/// Categories appear in alphabetical order because the category token is compared before the
	/// number.
	/// </summary>
	public const string vo_Amy_battle_01="vo_Amy_battle_01";
	public const string vo_Amy_battle_02="vo_Amy_battle_02";
	public const string vo_Amy_battle_03="vo_Amy_battle_03";
	public const string vo_Amy_battle_04="vo_Amy_battle_04";
	public const string vo_Amy_battle_05="vo_Amy_battle_05";
	public const string vo_Amy_battle_06="vo_Amy_battle_06";
	/// <summary>
	/// chara 01 to 09 appear in every group from Amy to Zaga. Botis alone adds chara_10, whose
	/// two-digit width places it right after chara_09.
	/// </summary>
	public const string vo_Amy_chara_01="vo_Amy_chara_01";
	public const string vo_Amy_chara_02="vo_Amy_chara_02";
	public const string vo_Amy_chara_03="vo_Amy_chara_03";
	public const string vo_Amy_chara_04="vo_Amy_chara_04";
	public const string vo_Amy_chara_05="vo_Amy_chara_05";
	public const string vo_Amy_chara_06="vo_Amy_chara_06";
	public const string vo_Amy_chara_07="vo_Amy_chara_07";
	public const string vo_Amy_chara_08="vo_Amy_chara_08";
	public const string vo_Amy_chara_09="vo_Amy_chara_09";
	/// <summary>
	/// Every group from Amy to Zaga has dl_01 and dl_02. El has a third dl key, and Glas adds
	/// dl_02_2.
	/// </summary>
	public const string vo_Amy_dl_01="vo_Amy_dl_01";
	public const string vo_Amy_dl_02="vo_Amy_dl_02";
	public const string vo_Amy_home_01="vo_Amy_home_01";
	public const string vo_Amy_home_02="vo_Amy_home_02";
	public const string vo_Amy_home_03="vo_Amy_home_03";
	public const string vo_Amy_home_04="vo_Amy_home_04";
	public const string vo_Amy_home_05="vo_Amy_home_05";
	public const string vo_Amy_home_06="vo_Amy_home_06";
	public const string vo_Amy_home_07="vo_Amy_home_07";
	public const string vo_Amy_home_08="vo_Amy_home_08";
	public const string vo_Amy_home_09="vo_Amy_home_09";
	public const string vo_Amy_home_10="vo_Amy_home_10";
	public const string vo_Amy_home_11="vo_Amy_home_11";
	public const string vo_Amy_home_12="vo_Amy_home_12";
	public const string vo_Amy_home_13="vo_Amy_home_13";
	public const string vo_Amy_home_14="vo_Amy_home_14";
	public const string vo_Amy_home_15="vo_Amy_home_15";
	public const string vo_Amy_home_16="vo_Amy_home_16";
	public const string vo_Amy_home_17="vo_Amy_home_17";
	public const string vo_Amy_home_18="vo_Amy_home_18";
	public const string vo_Amy_home_19="vo_Amy_home_19";
	public const string vo_Amy_home_20="vo_Amy_home_20";
	public const string vo_Amy_other_01="vo_Amy_other_01";
	public const string vo_Amy_other_02="vo_Amy_other_02";
	public const string vo_Amy_other_03="vo_Amy_other_03";
	public const string vo_Amy_other_04="vo_Amy_other_04";
	public const string vo_Amy_pv_01="vo_Amy_pv_01";
	/// <summary>
	/// skill 01 to 02 appear in every group from Amy to Zaga, and Vassa adds skill_03. Ado and El
	/// have no skill keys.
	/// </summary>
	public const string vo_Amy_skill_01="vo_Amy_skill_01";
	public const string vo_Amy_skill_02="vo_Amy_skill_02";
	public const string vo_Amy_summon_01="vo_Amy_summon_01";
	
	/// <summary>
	/// vo_Asmo has 45 keys, the same count as Amy but a different mix: other runs 02 to 06 rather
	/// than 01 to 04, and there is no pv key. Caym, Glas, Kime, March, Paymo and Vassa share this
	/// other 02 to 06 pattern. Code that assumes other_01 exists for every group finds no declared
	/// value for these.
	/// </summary>
	public const string vo_Asmo_battle_01="vo_Asmo_battle_01";
	public const string vo_Asmo_battle_02="vo_Asmo_battle_02";
	public const string vo_Asmo_battle_03="vo_Asmo_battle_03";
	public const string vo_Asmo_battle_04="vo_Asmo_battle_04";
	public const string vo_Asmo_battle_05="vo_Asmo_battle_05";
	public const string vo_Asmo_battle_06="vo_Asmo_battle_06";
	public const string vo_Asmo_chara_01="vo_Asmo_chara_01";
	public const string vo_Asmo_chara_02="vo_Asmo_chara_02";
	public const string vo_Asmo_chara_03="vo_Asmo_chara_03";
	public const string vo_Asmo_chara_04="vo_Asmo_chara_04";
	public const string vo_Asmo_chara_05="vo_Asmo_chara_05";
	public const string vo_Asmo_chara_06="vo_Asmo_chara_06";
	public const string vo_Asmo_chara_07="vo_Asmo_chara_07";
	public const string vo_Asmo_chara_08="vo_Asmo_chara_08";
	public const string vo_Asmo_chara_09="vo_Asmo_chara_09";
	public const string vo_Asmo_dl_01="vo_Asmo_dl_01";
	public const string vo_Asmo_dl_02="vo_Asmo_dl_02";
	public const string vo_Asmo_home_01="vo_Asmo_home_01";
	public const string vo_Asmo_home_02="vo_Asmo_home_02";
	public const string vo_Asmo_home_03="vo_Asmo_home_03";
	public const string vo_Asmo_home_04="vo_Asmo_home_04";
	public const string vo_Asmo_home_05="vo_Asmo_home_05";
	public const string vo_Asmo_home_06="vo_Asmo_home_06";
	public const string vo_Asmo_home_07="vo_Asmo_home_07";
	public const string vo_Asmo_home_08="vo_Asmo_home_08";
	public const string vo_Asmo_home_09="vo_Asmo_home_09";
	public const string vo_Asmo_home_10="vo_Asmo_home_10";
	public const string vo_Asmo_home_11="vo_Asmo_home_11";
	public const string vo_Asmo_home_12="vo_Asmo_home_12";
	public const string vo_Asmo_home_13="vo_Asmo_home_13";
	public const string vo_Asmo_home_14="vo_Asmo_home_14";
	public const string vo_Asmo_home_15="vo_Asmo_home_15";
	public const string vo_Asmo_home_16="vo_Asmo_home_16";
	public const string vo_Asmo_home_17="vo_Asmo_home_17";
	public const string vo_Asmo_home_18="vo_Asmo_home_18";
	public const string vo_Asmo_home_19="vo_Asmo_home_19";
	public const string vo_Asmo_home_20="vo_Asmo_home_20";
	public const string vo_Asmo_other_02="vo_Asmo_other_02";
	public const string vo_Asmo_other_03="vo_Asmo_other_03";
	public const string vo_Asmo_other_04="vo_Asmo_other_04";
	public const string vo_Asmo_other_05="vo_Asmo_other_05";
	public const string vo_Asmo_other_06="vo_Asmo_other_06";
	public const string vo_Asmo_skill_01="vo_Asmo_skill_01";
	public const string vo_Asmo_skill_02="vo_Asmo_skill_02";
	public const string vo_Asmo_summon_01="vo_Asmo_summon_01";
	
	/// <summary>
	/// vo_Asta has 46 keys: Amy's layout plus a second summon key, summon_02. Bael, Bala, Belia,
	/// Furf and Grem also have summon 01 to 02.
	/// </summary>
	public const string vo_Asta_battle_01="vo_Asta_battle_01";
	public const string vo_Asta_battle_02="vo_Asta_battle_02";
	public const string vo_Asta_battle_03="vo_Asta_battle_03";
	public const string vo_Asta_battle_04="vo_Asta_battle_04";
	public const string vo_Asta_battle_05="vo_Asta_battle_05";
	public const string vo_Asta_battle_06="vo_Asta_battle_06";
	public const string vo_Asta_chara_01="vo_Asta_chara_01";
	public const string vo_Asta_chara_02="vo_Asta_chara_02";
	public const string vo_Asta_chara_03="vo_Asta_chara_03";
	public const string vo_Asta_chara_04="vo_Asta_chara_04";
	public const string vo_Asta_chara_05="vo_Asta_chara_05";
	public const string vo_Asta_chara_06="vo_Asta_chara_06";
	public const string vo_Asta_chara_07="vo_Asta_chara_07";
	public const string vo_Asta_chara_08="vo_Asta_chara_08";
	public const string vo_Asta_chara_09="vo_Asta_chara_09";
	public const string vo_Asta_dl_01="vo_Asta_dl_01";
	public const string vo_Asta_dl_02="vo_Asta_dl_02";
	public const string vo_Asta_home_01="vo_Asta_home_01";
	public const string vo_Asta_home_02="vo_Asta_home_02";
	public const string vo_Asta_home_03="vo_Asta_home_03";
	public const string vo_Asta_home_04="vo_Asta_home_04";
	public const string vo_Asta_home_05="vo_Asta_home_05";
	public const string vo_Asta_home_06="vo_Asta_home_06";
	public const string vo_Asta_home_07="vo_Asta_home_07";
	public const string vo_Asta_home_08="vo_Asta_home_08";
	public const string vo_Asta_home_09="vo_Asta_home_09";
	public const string vo_Asta_home_10="vo_Asta_home_10";
	public const string vo_Asta_home_11="vo_Asta_home_11";
	public const string vo_Asta_home_12="vo_Asta_home_12";
	public const string vo_Asta_home_13="vo_Asta_home_13";
	public const string vo_Asta_home_14="vo_Asta_home_14";
	public const string vo_Asta_home_15="vo_Asta_home_15";
	public const string vo_Asta_home_16="vo_Asta_home_16";
	public const string vo_Asta_home_17="vo_Asta_home_17";
	public const string vo_Asta_home_18="vo_Asta_home_18";
	public const string vo_Asta_home_19="vo_Asta_home_19";
	public const string vo_Asta_home_20="vo_Asta_home_20";
	public const string vo_Asta_other_01="vo_Asta_other_01";
	public const string vo_Asta_other_02="vo_Asta_other_02";
	public const string vo_Asta_other_03="vo_Asta_other_03";
	public const string vo_Asta_other_04="vo_Asta_other_04";
	public const string vo_Asta_pv_01="vo_Asta_pv_01";
	public const string vo_Asta_skill_01="vo_Asta_skill_01";
	public const string vo_Asta_skill_02="vo_Asta_skill_02";
	public const string vo_Asta_summon_01="vo_Asta_summon_01";
	public const string vo_Asta_summon_02="vo_Asta_summon_02";
	
	/// <summary>
	/// vo_Aza has 53 keys, the largest of the groups built on Amy's layout: Amy's 45 plus
	/// opeisho_01 and vs 01 to 07. Beel, Sama and Sata follow the same 53-key shape.
	/// </summary>
	public const string vo_Aza_battle_01="vo_Aza_battle_01";
	public const string vo_Aza_battle_02="vo_Aza_battle_02";
	public const string vo_Aza_battle_03="vo_Aza_battle_03";
	public const string vo_Aza_battle_04="vo_Aza_battle_04";
	public const string vo_Aza_battle_05="vo_Aza_battle_05";
	public const string vo_Aza_battle_06="vo_Aza_battle_06";
	public const string vo_Aza_chara_01="vo_Aza_chara_01";
	public const string vo_Aza_chara_02="vo_Aza_chara_02";
	public const string vo_Aza_chara_03="vo_Aza_chara_03";
	public const string vo_Aza_chara_04="vo_Aza_chara_04";
	public const string vo_Aza_chara_05="vo_Aza_chara_05";
	public const string vo_Aza_chara_06="vo_Aza_chara_06";
	public const string vo_Aza_chara_07="vo_Aza_chara_07";
	public const string vo_Aza_chara_08="vo_Aza_chara_08";
	public const string vo_Aza_chara_09="vo_Aza_chara_09";
	public const string vo_Aza_dl_01="vo_Aza_dl_01";
	public const string vo_Aza_dl_02="vo_Aza_dl_02";
	public const string vo_Aza_home_01="vo_Aza_home_01";
	public const string vo_Aza_home_02="vo_Aza_home_02";
	public const string vo_Aza_home_03="vo_Aza_home_03";
	public const string vo_Aza_home_04="vo_Aza_home_04";
	public const string vo_Aza_home_05="vo_Aza_home_05";
	public const string vo_Aza_home_06="vo_Aza_home_06";
	public const string vo_Aza_home_07="vo_Aza_home_07";
	public const string vo_Aza_home_08="vo_Aza_home_08";
	public const string vo_Aza_home_09="vo_Aza_home_09";
	public const string vo_Aza_home_10="vo_Aza_home_10";
	public const string vo_Aza_home_11="vo_Aza_home_11";
	public const string vo_Aza_home_12="vo_Aza_home_12";
	public const string vo_Aza_home_13="vo_Aza_home_13";
	public const string vo_Aza_home_14="vo_Aza_home_14";
	public const string vo_Aza_home_15="vo_Aza_home_15";
	public const string vo_Aza_home_16="vo_Aza_home_16";
	public const string vo_Aza_home_17="vo_Aza_home_17";
	public const string vo_Aza_home_18="vo_Aza_home_18";
	public const string vo_Aza_home_19="vo_Aza_home_19";
	public const string vo_Aza_home_20="vo_Aza_home_20";
	/// <summary>
	/// opeisho_01 lands between home_20 and other_01. Both opeisho and other start with o, and 'p'
	/// sorts before 't' at the second letter.
	/// </summary>
	public const string vo_Aza_opeisho_01="vo_Aza_opeisho_01";
	public const string vo_Aza_other_01="vo_Aza_other_01";
	public const string vo_Aza_other_02="vo_Aza_other_02";
	public const string vo_Aza_other_03="vo_Aza_other_03";
	public const string vo_Aza_other_04="vo_Aza_other_04";
	public const string vo_Aza_pv_01="vo_Aza_pv_01";
	public const string vo_Aza_skill_01="vo_Aza_skill_01";
	public const string vo_Aza_skill_02="vo_Aza_skill_02";
	public const string vo_Aza_summon_01="vo_Aza_summon_01";
	/// <summary>
	/// The seven vs keys, 01 to 07, come last in the group, after summon_01, since 'v' follows 's'.
	/// </summary>
	public const string vo_Aza_vs_01="vo_Aza_vs_01";
	public const string vo_Aza_vs_02="vo_Aza_vs_02";
	public const string vo_Aza_vs_03="vo_Aza_vs_03";
	public const string vo_Aza_vs_04="vo_Aza_vs_04";
	public const string vo_Aza_vs_05="vo_Aza_vs_05";
	public const string vo_Aza_vs_06="vo_Aza_vs_06";
	public const string vo_Aza_vs_07="vo_Aza_vs_07";
	
	/// <summary>
	/// vo_Bael has 46 keys in Asta's layout, including summon_02.
	/// </summary>
	public const string vo_Bael_battle_01="vo_Bael_battle_01";
	public const string vo_Bael_battle_02="vo_Bael_battle_02";
	public const string vo_Bael_battle_03="vo_Bael_battle_03";
	public const string vo_Bael_battle_04="vo_Bael_battle_04";
	public const string vo_Bael_battle_05="vo_Bael_battle_05";
	public const string vo_Bael_battle_06="vo_Bael_battle_06";
	public const string vo_Bael_chara_01="vo_Bael_chara_01";
	public const string vo_Bael_chara_02="vo_Bael_chara_02";
	public const string vo_Bael_chara_03="vo_Bael_chara_03";
	public const string vo_Bael_chara_04="vo_Bael_chara_04";
	public const string vo_Bael_chara_05="vo_Bael_chara_05";
	public const string vo_Bael_chara_06="vo_Bael_chara_06";
	public const string vo_Bael_chara_07="vo_Bael_chara_07";
	public const string vo_Bael_chara_08="vo_Bael_chara_08";
	public const string vo_Bael_chara_09="vo_Bael_chara_09";
	public const string vo_Bael_dl_01="vo_Bael_dl_01";
	public const string vo_Bael_dl_02="vo_Bael_dl_02";
	public const string vo_Bael_home_01="vo_Bael_home_01";
	public const string vo_Bael_home_02="vo_Bael_home_02";
	public const string vo_Bael_home_03="vo_Bael_home_03";
	public const string vo_Bael_home_04="vo_Bael_home_04";
	public const string vo_Bael_home_05="vo_Bael_home_05";
	public const string vo_Bael_home_06="vo_Bael_home_06";
	public const string vo_Bael_home_07="vo_Bael_home_07";
	public const string vo_Bael_home_08="vo_Bael_home_08";
	public const string vo_Bael_home_09="vo_Bael_home_09";
	public const string vo_Bael_home_10="vo_Bael_home_10";
	public const string vo_Bael_home_11="vo_Bael_home_11";
	public const string vo_Bael_home_12="vo_Bael_home_12";
	public const string vo_Bael_home_13="vo_Bael_home_13";
	public const string vo_Bael_home_14="vo_Bael_home_14";
	public const string vo_Bael_home_15="vo_Bael_home_15";
	public const string vo_Bael_home_16="vo_Bael_home_16";
	public const string vo_Bael_home_17="vo_Bael_home_17";
	public const string vo_Bael_home_18="vo_Bael_home_18";
	public const string vo_Bael_home_19="vo_Bael_home_19";
	public const string vo_Bael_home_20="vo_Bael_home_20";
	public const string vo_Bael_other_01="vo_Bael_other_01";
	public const string vo_Bael_other_02="vo_Bael_other_02";
	public const string vo_Bael_other_03="vo_Bael_other_03";
	public const string vo_Bael_other_04="vo_Bael_other_04";
	public const string vo_Bael_pv_01="vo_Bael_pv_01";
	public const string vo_Bael_skill_01="vo_Bael_skill_01";
	public const string vo_Bael_skill_02="vo_Bael_skill_02";
	public const string vo_Bael_summon_01="vo_Bael_summon_01";
	public const string vo_Bael_summon_02="vo_Bael_summon_02";
	
	/// <summary>
	/// vo_Bala has 47 keys: Bael's layout plus battle_02_edit01.
	/// </summary>
	public const string vo_Bala_battle_01="vo_Bala_battle_01";
	public const string vo_Bala_battle_02="vo_Bala_battle_02";
	/// <summary>
	/// battle_02_edit01 is a separate key with its own value, not something derived from battle_02.
	/// It sorts after battle_02 because a prefix compares as smaller, and before battle_03 because
	/// '2' precedes '3'. The battle run here therefore holds seven keys but only six numbers.
	/// </summary>
	public const string vo_Bala_battle_02_edit01="vo_Bala_battle_02_edit01";
	public const string vo_Bala_battle_03="vo_Bala_battle_03";
	public const string vo_Bala_battle_04="vo_Bala_battle_04";
	public const string vo_Bala_battle_05="vo_Bala_battle_05";
	public const string vo_Bala_battle_06="vo_Bala_battle_06";
	public const string vo_Bala_chara_01="vo_Bala_chara_01";
	public const string vo_Bala_chara_02="vo_Bala_chara_02";
	public const string vo_Bala_chara_03="vo_Bala_chara_03";
	public const string vo_Bala_chara_04="vo_Bala_chara_04";
	public const string vo_Bala_chara_05="vo_Bala_chara_05";
	public const string vo_Bala_chara_06="vo_Bala_chara_06";
	public const string vo_Bala_chara_07="vo_Bala_chara_07";
	public const string vo_Bala_chara_08="vo_Bala_chara_08";
	public const string vo_Bala_chara_09="vo_Bala_chara_09";
	public const string vo_Bala_dl_01="vo_Bala_dl_01";
	public const string vo_Bala_dl_02="vo_Bala_dl_02";
	public const string vo_Bala_home_01="vo_Bala_home_01";
	public const string vo_Bala_home_02="vo_Bala_home_02";
	public const string vo_Bala_home_03="vo_Bala_home_03";
	public const string vo_Bala_home_04="vo_Bala_home_04";
	public const string vo_Bala_home_05="vo_Bala_home_05";
	public const string vo_Bala_home_06="vo_Bala_home_06";
	public const string vo_Bala_home_07="vo_Bala_home_07";
	public const string vo_Bala_home_08="vo_Bala_home_08";
	public const string vo_Bala_home_09="vo_Bala_home_09";
	public const string vo_Bala_home_10="vo_Bala_home_10";
	public const string vo_Bala_home_11="vo_Bala_home_11";
	public const string vo_Bala_home_12="vo_Bala_home_12";
	public const string vo_Bala_home_13="vo_Bala_home_13";
	public const string vo_Bala_home_14="vo_Bala_home_14";
	public const string vo_Bala_home_15="vo_Bala_home_15";
	public const string vo_Bala_home_16="vo_Bala_home_16";
	public const string vo_Bala_home_17="vo_Bala_home_17";
	public const string vo_Bala_home_18="vo_Bala_home_18";
	public const string vo_Bala_home_19="vo_Bala_home_19";
	public const string vo_Bala_home_20="vo_Bala_home_20";
	public const string vo_Bala_other_01="vo_Bala_other_01";
	public const string vo_Bala_other_02="vo_Bala_other_02";
	public const string vo_Bala_other_03="vo_Bala_other_03";
	public const string vo_Bala_other_04="vo_Bala_other_04";
	public const string vo_Bala_pv_01="vo_Bala_pv_01";
	public const string vo_Bala_skill_01="vo_Bala_skill_01";
	public const string vo_Bala_skill_02="vo_Bala_skill_02";
	public const string vo_Bala_summon_01="vo_Bala_summon_01";
	public const string vo_Bala_summon_02="vo_Bala_summon_02";
	
	/// <summary>
	/// vo_Barb has 45 keys in exactly Amy's layout. Bathi, Forne and Zaga match it too, so one
	/// table of categories and counts describes all five of these groups.
	/// </summary>
	public const string vo_Barb_battle_01="vo_Barb_battle_01";
	public const string vo_Barb_battle_02="vo_Barb_battle_02";
	public const string vo_Barb_battle_03="vo_Barb_battle_03";
	public const string vo_Barb_battle_04="vo_Barb_battle_04";
	public const string vo_Barb_battle_05="vo_Barb_battle_05";
	public const string vo_Barb_battle_06="vo_Barb_battle_06";
	public const string vo_Barb_chara_01="vo_Barb_chara_01";
	public const string vo_Barb_chara_02="vo_Barb_chara_02";
	public const string vo_Barb_chara_03="vo_Barb_chara_03";
	public const string vo_Barb_chara_04="vo_Barb_chara_04";
	public const string vo_Barb_chara_05="vo_Barb_chara_05";
	public const string vo_Barb_chara_06="vo_Barb_chara_06";
	public const string vo_Barb_chara_07="vo_Barb_chara_07";
	public const string vo_Barb_chara_08="vo_Barb_chara_08";
	public const string vo_Barb_chara_09="vo_Barb_chara_09";
	public const string vo_Barb_dl_01="vo_Barb_dl_01";
	public const string vo_Barb_dl_02="vo_Barb_dl_02";
	public const string vo_Barb_home_01="vo_Barb_home_01";
	public const string vo_Barb_home_02="vo_Barb_home_02";
	public const string vo_Barb_home_03="vo_Barb_home_03";
	public const string vo_Barb_home_04="vo_Barb_home_04";
	public const string vo_Barb_home_05="vo_Barb_home_05";
	public const string vo_Barb_home_06="vo_Barb_home_06";
	public const string vo_Barb_home_07="vo_Barb_home_07";
	public const string vo_Barb_home_08="vo_Barb_home_08";
	public const string vo_Barb_home_09="vo_Barb_home_09";
	public const string vo_Barb_home_10="vo_Barb_home_10";
	public const string vo_Barb_home_11="vo_Barb_home_11";
	public const string vo_Barb_home_12="vo_Barb_home_12";
	public const string vo_Barb_home_13="vo_Barb_home_13";
	public const string vo_Barb_home_14="vo_Barb_home_14";
	public const string vo_Barb_home_15="vo_Barb_home_15";
	public const string vo_Barb_home_16="vo_Barb_home_16";
	public const string vo_Barb_home_17="vo_Barb_home_17";
	public const string vo_Barb_home_18="vo_Barb_home_18";
	public const string vo_Barb_home_19="vo_Barb_home_19";
	public const string vo_Barb_home_20="vo_Barb_home_20";
	public const string vo_Barb_other_01="vo_Barb_other_01";
	public const string vo_Barb_other_02="vo_Barb_other_02";
	public const string vo_Barb_other_03="vo_Barb_other_03";
	public const string vo_Barb_other_04="vo_Barb_other_04";
	public const string vo_Barb_pv_01="vo_Barb_pv_01";
	public const string vo_Barb_skill_01="vo_Barb_skill_01";
	public const string vo_Barb_skill_02="vo_Barb_skill_02";
	public const string vo_Barb_summon_01="vo_Barb_summon_01";
	
	/// <summary>
	/// vo_Bathi has 45 keys in Amy's layout. vo_Beel follows it because 'e' sorts after 'a' at the
	/// second letter of the token.
	/// </summary>
	public const string vo_Bathi_battle_01="vo_Bathi_battle_01";
	public const string vo_Bathi_battle_02="vo_Bathi_battle_02";
	public const string vo_Bathi_battle_03="vo_Bathi_battle_03";
	public const string vo_Bathi_battle_04="vo_Bathi_battle_04";
	public const string vo_Bathi_battle_05="vo_Bathi_battle_05";
	public const string vo_Bathi_battle_06="vo_Bathi_battle_06";
	public const string vo_Bathi_chara_01="vo_Bathi_chara_01";
	public const string vo_Bathi_chara_02="vo_Bathi_chara_02";
	public const string vo_Bathi_chara_03="vo_Bathi_chara_03";
	public const string vo_Bathi_chara_04="vo_Bathi_chara_04";
	public const string vo_Bathi_chara_05="vo_Bathi_chara_05";
	public const string vo_Bathi_chara_06="vo_Bathi_chara_06";
	public const string vo_Bathi_chara_07="vo_Bathi_chara_07";
	public const string vo_Bathi_chara_08="vo_Bathi_chara_08";
	public const string vo_Bathi_chara_09="vo_Bathi_chara_09";
	public const string vo_Bathi_dl_01="vo_Bathi_dl_01";
	public const string vo_Bathi_dl_02="vo_Bathi_dl_02";
	public const string vo_Bathi_home_01="vo_Bathi_home_01";
	public const string vo_Bathi_home_02="vo_Bathi_home_02";
	public const string vo_Bathi_home_03="vo_Bathi_home_03";
	public const string vo_Bathi_home_04="vo_Bathi_home_04";
	public const string vo_Bathi_home_05="vo_Bathi_home_05";
	public const string vo_Bathi_home_06="vo_Bathi_home_06";
	public const string vo_Bathi_home_07="vo_Bathi_home_07";
	public const string vo_Bathi_home_08="vo_Bathi_home_08";
	public const string vo_Bathi_home_09="vo_Bathi_home_09";
	public const string vo_Bathi_home_10="vo_Bathi_home_10";
	public const string vo_Bathi_home_11="vo_Bathi_home_11";
	public const string vo_Bathi_home_12="vo_Bathi_home_12";
	public const string vo_Bathi_home_13="vo_Bathi_home_13";
	public const string vo_Bathi_home_14="vo_Bathi_home_14";
	public const string vo_Bathi_home_15="vo_Bathi_home_15";
	public const string vo_Bathi_home_16="vo_Bathi_home_16";
	public const string vo_Bathi_home_17="vo_Bathi_home_17";
	public const string vo_Bathi_home_18="vo_Bathi_home_18";
	public const string vo_Bathi_home_19="vo_Bathi_home_19";
	public const string vo_Bathi_home_20="vo_Bathi_home_20";
	public const string vo_Bathi_other_01="vo_Bathi_other_01";
	public const string vo_Bathi_other_02="vo_Bathi_other_02";
	public const string vo_Bathi_other_03="vo_Bathi_other_03";
	public const string vo_Bathi_other_04="vo_Bathi_other_04";
	public const string vo_Bathi_pv_01="vo_Bathi_pv_01";
	public const string vo_Bathi_skill_01="vo_Bathi_skill_01";
	public const string vo_Bathi_skill_02="vo_Bathi_skill_02";
	public const string vo_Bathi_summon_01="vo_Bathi_summon_01";
	
	/// <summary>
	/// vo_Beel repeats Aza's 53-key layout, with opeisho_01 and seven vs keys.
	/// </summary>
	public const string vo_Beel_battle_01="vo_Beel_battle_01";
	public const string vo_Beel_battle_02="vo_Beel_battle_02";
	public const string vo_Beel_battle_03="vo_Beel_battle_03";
	public const string vo_Beel_battle_04="vo_Beel_battle_04";
	public const string vo_Beel_battle_05="vo_Beel_battle_05";
	public const string vo_Beel_battle_06="vo_Beel_battle_06";
	public const string vo_Beel_chara_01="vo_Beel_chara_01";
	public const string vo_Beel_chara_02="vo_Beel_chara_02";
	public const string vo_Beel_chara_03="vo_Beel_chara_03";
	public const string vo_Beel_chara_04="vo_Beel_chara_04";
	public const string vo_Beel_chara_05="vo_Beel_chara_05";
	public const string vo_Beel_chara_06="vo_Beel_chara_06";
	public const string vo_Beel_chara_07="vo_Beel_chara_07";
	public const string vo_Beel_chara_08="vo_Beel_chara_08";
	public const string vo_Beel_chara_09="vo_Beel_chara_09";
	public const string vo_Beel_dl_01="vo_Beel_dl_01";
	public const string vo_Beel_dl_02="vo_Beel_dl_02";
	public const string vo_Beel_home_01="vo_Beel_home_01";
	public const string vo_Beel_home_02="vo_Beel_home_02";
	public const string vo_Beel_home_03="vo_Beel_home_03";
	public const string vo_Beel_home_04="vo_Beel_home_04";
	public const string vo_Beel_home_05="vo_Beel_home_05";
	public const string vo_Beel_home_06="vo_Beel_home_06";
	public const string vo_Beel_home_07="vo_Beel_home_07";
	public const string vo_Beel_home_08="vo_Beel_home_08";
	public const string vo_Beel_home_09="vo_Beel_home_09";
	public const string vo_Beel_home_10="vo_Beel_home_10";
	public const string vo_Beel_home_11="vo_Beel_home_11";
	public const string vo_Beel_home_12="vo_Beel_home_12";
	public const string vo_Beel_home_13="vo_Beel_home_13";
	public const string vo_Beel_home_14="vo_Beel_home_14";
	public const string vo_Beel_home_15="vo_Beel_home_15";
	public const string vo_Beel_home_16="vo_Beel_home_16";
	public const string vo_Beel_home_17="vo_Beel_home_17";
	public const string vo_Beel_home_18="vo_Beel_home_18";
	public const string vo_Beel_home_19="vo_Beel_home_19";
	public const string vo_Beel_home_20="vo_Beel_home_20";
	public const string vo_Beel_opeisho_01="vo_Beel_opeisho_01";
	public const string vo_Beel_other_01="vo_Beel_other_01";
	public const string vo_Beel_other_02="vo_Beel_other_02";
	public const string vo_Beel_other_03="vo_Beel_other_03";
	public const string vo_Beel_other_04="vo_Beel_other_04";
	public const string vo_Beel_pv_01="vo_Beel_pv_01";
	public const string vo_Beel_skill_01="vo_Beel_skill_01";
	public const string vo_Beel_skill_02="vo_Beel_skill_02";
	public const string vo_Beel_summon_01="vo_Beel_summon_01";
	public const string vo_Beel_vs_01="vo_Beel_vs_01";
	public const string vo_Beel_vs_02="vo_Beel_vs_02";
	public const string vo_Beel_vs_03="vo_Beel_vs_03";
	public const string vo_Beel_vs_04="vo_Beel_vs_04";
	public const string vo_Beel_vs_05="vo_Beel_vs_05";
	public const string vo_Beel_vs_06="vo_Beel_vs_06";
	public const string vo_Beel_vs_07="vo_Beel_vs_07";
	
	/// <summary>
	/// vo_Belia has 46 keys in Bael's layout. It sorts after Beel because, at the third letter of
	/// the token, 'e' precedes 'l'.
	/// </summary>
	public const string vo_Belia_battle_01="vo_Belia_battle_01";
	public const string vo_Belia_battle_02="vo_Belia_battle_02";
	public const string vo_Belia_battle_03="vo_Belia_battle_03";
	public const string vo_Belia_battle_04="vo_Belia_battle_04";
	public const string vo_Belia_battle_05="vo_Belia_battle_05";
	public const string vo_Belia_battle_06="vo_Belia_battle_06";
	public const string vo_Belia_chara_01="vo_Belia_chara_01";
	public const string vo_Belia_chara_02="vo_Belia_chara_02";
	public const string vo_Belia_chara_03="vo_Belia_chara_03";
	public const string vo_Belia_chara_04="vo_Belia_chara_04";
	public const string vo_Belia_chara_05="vo_Belia_chara_05";
	public const string vo_Belia_chara_06="vo_Belia_chara_06";
	public const string vo_Belia_chara_07="vo_Belia_chara_07";
	public const string vo_Belia_chara_08="vo_Belia_chara_08";
	public const string vo_Belia_chara_09="vo_Belia_chara_09";
	public const string vo_Belia_dl_01="vo_Belia_dl_01";
	public const string vo_Belia_dl_02="vo_Belia_dl_02";
	public const string vo_Belia_home_01="vo_Belia_home_01";
	public const string vo_Belia_home_02="vo_Belia_home_02";
	public const string vo_Belia_home_03="vo_Belia_home_03";
	public const string vo_Belia_home_04="vo_Belia_home_04";
	public const string vo_Belia_home_05="vo_Belia_home_05";
	public const string vo_Belia_home_06="vo_Belia_home_06";
	public const string vo_Belia_home_07="vo_Belia_home_07";
	public const string vo_Belia_home_08="vo_Belia_home_08";
	public const string vo_Belia_home_09="vo_Belia_home_09";
	public const string vo_Belia_home_10="vo_Belia_home_10";
	public const string vo_Belia_home_11="vo_Belia_home_11";
	public const string vo_Belia_home_12="vo_Belia_home_12";
	public const string vo_Belia_home_13="vo_Belia_home_13";
	public const string vo_Belia_home_14="vo_Belia_home_14";
	public const string vo_Belia_home_15="vo_Belia_home_15";
	public const string vo_Belia_home_16="vo_Belia_home_16";
	public const string vo_Belia_home_17="vo_Belia_home_17";
	public const string vo_Belia_home_18="vo_Belia_home_18";
	public const string vo_Belia_home_19="vo_Belia_home_19";
	public const string vo_Belia_home_20="vo_Belia_home_20";
	public const string vo_Belia_other_01="vo_Belia_other_01";
	public const string vo_Belia_other_02="vo_Belia_other_02";
	public const string vo_Belia_other_03="vo_Belia_other_03";
	public const string vo_Belia_other_04="vo_Belia_other_04";
	public const string vo_Belia_pv_01="vo_Belia_pv_01";
	public const string vo_Belia_skill_01="vo_Belia_skill_01";
	public const string vo_Belia_skill_02="vo_Belia_skill_02";
	public const string vo_Belia_summon_01="vo_Belia_summon_01";
	public const string vo_Belia_summon_02="vo_Belia_summon_02";
	
	/// <summary>
	/// vo_Botis has 46 keys: Amy's layout plus the single chara_10.
	/// </summary>
	public const string vo_Botis_battle_01="vo_Botis_battle_01";
	public const string vo_Botis_battle_02="vo_Botis_battle_02";
	public const string vo_Botis_battle_03="vo_Botis_battle_03";
	public const string vo_Botis_battle_04="vo_Botis_battle_04";
	public const string vo_Botis_battle_05="vo_Botis_battle_05";
	public const string vo_Botis_battle_06="vo_Botis_battle_06";
	public const string vo_Botis_chara_01="vo_Botis_chara_01";
	public const string vo_Botis_chara_02="vo_Botis_chara_02";
	public const string vo_Botis_chara_03="vo_Botis_chara_03";
	public const string vo_Botis_chara_04="vo_Botis_chara_04";
	public const string vo_Botis_chara_05="vo_Botis_chara_05";
	public const string vo_Botis_chara_06="vo_Botis_chara_06";
	public const string vo_Botis_chara_07="vo_Botis_chara_07";
	public const string vo_Botis_chara_08="vo_Botis_chara_08";
	public const string vo_Botis_chara_09="vo_Botis_chara_09";
	public const string vo_Botis_chara_10="vo_Botis_chara_10";
	public const string vo_Botis_dl_01="vo_Botis_dl_01";
	public const string vo_Botis_dl_02="vo_Botis_dl_02";
	public const string vo_Botis_home_01="vo_Botis_home_01";
	public const string vo_Botis_home_02="vo_Botis_home_02";
	public const string vo_Botis_home_03="vo_Botis_home_03";
	public const string vo_Botis_home_04="vo_Botis_home_04";
	public const string vo_Botis_home_05="vo_Botis_home_05";
	public const string vo_Botis_home_06="vo_Botis_home_06";
	public const string vo_Botis_home_07="vo_Botis_home_07";
	public const string vo_Botis_home_08="vo_Botis_home_08";
	public const string vo_Botis_home_09="vo_Botis_home_09";
	public const string vo_Botis_home_10="vo_Botis_home_10";
	public const string vo_Botis_home_11="vo_Botis_home_11";
	public const string vo_Botis_home_12="vo_Botis_home_12";
	public const string vo_Botis_home_13="vo_Botis_home_13";
	public const string vo_Botis_home_14="vo_Botis_home_14";
	public const string vo_Botis_home_15="vo_Botis_home_15";
	public const string vo_Botis_home_16="vo_Botis_home_16";
	public const string vo_Botis_home_17="vo_Botis_home_17";
	public const string vo_Botis_home_18="vo_Botis_home_18";
	public const string vo_Botis_home_19="vo_Botis_home_19";
	public const string vo_Botis_home_20="vo_Botis_home_20";
	public const string vo_Botis_other_01="vo_Botis_other_01";
	public const string vo_Botis_other_02="vo_Botis_other_02";
	public const string vo_Botis_other_03="vo_Botis_other_03";
	public const string vo_Botis_other_04="vo_Botis_other_04";
	public const string vo_Botis_pv_01="vo_Botis_pv_01";
	public const string vo_Botis_skill_01="vo_Botis_skill_01";
	public const string vo_Botis_skill_02="vo_Botis_skill_02";
	public const string vo_Botis_summon_01="vo_Botis_summon_01";
	
	/// <summary>
	/// vo_Caym has 45 keys in Asmo's layout: other 02 to 06 and no pv.
	/// </summary>
	public const string vo_Caym_battle_01="vo_Caym_battle_01";
	public const string vo_Caym_battle_02="vo_Caym_battle_02";
	public const string vo_Caym_battle_03="vo_Caym_battle_03";
	public const string vo_Caym_battle_04="vo_Caym_battle_04";
	public const string vo_Caym_battle_05="vo_Caym_battle_05";
	public const string vo_Caym_battle_06="vo_Caym_battle_06";
	public const string vo_Caym_chara_01="vo_Caym_chara_01";
	public const string vo_Caym_chara_02="vo_Caym_chara_02";
	public const string vo_Caym_chara_03="vo_Caym_chara_03";
	public const string vo_Caym_chara_04="vo_Caym_chara_04";
	public const string vo_Caym_chara_05="vo_Caym_chara_05";
	public const string vo_Caym_chara_06="vo_Caym_chara_06";
	public const string vo_Caym_chara_07="vo_Caym_chara_07";
	public const string vo_Caym_chara_08="vo_Caym_chara_08";
	public const string vo_Caym_chara_09="vo_Caym_chara_09";
	public const string vo_Caym_dl_01="vo_Caym_dl_01";
	public const string vo_Caym_dl_02="vo_Caym_dl_02";
	public const string vo_Caym_home_01="vo_Caym_home_01";
	public const string vo_Caym_home_02="vo_Caym_home_02";
	public const string vo_Caym_home_03="vo_Caym_home_03";
	public const string vo_Caym_home_04="vo_Caym_home_04";
	public const string vo_Caym_home_05="vo_Caym_home_05";
	public const string vo_Caym_home_06="vo_Caym_home_06";
	public const string vo_Caym_home_07="vo_Caym_home_07";
	public const string vo_Caym_home_08="vo_Caym_home_08";
	public const string vo_Caym_home_09="vo_Caym_home_09";
	public const string vo_Caym_home_10="vo_Caym_home_10";
	public const string vo_Caym_home_11="vo_Caym_home_11";
	public const string vo_Caym_home_12="vo_Caym_home_12";
	public const string vo_Caym_home_13="vo_Caym_home_13";
	public const string vo_Caym_home_14="vo_Caym_home_14";
	public const string vo_Caym_home_15="vo_Caym_home_15";
	public const string vo_Caym_home_16="vo_Caym_home_16";
	public const string vo_Caym_home_17="vo_Caym_home_17";
	public const string vo_Caym_home_18="vo_Caym_home_18";
	public const string vo_Caym_home_19="vo_Caym_home_19";
	public const string vo_Caym_home_20="vo_Caym_home_20";
	public const string vo_Caym_other_02="vo_Caym_other_02";
	public const string vo_Caym_other_03="vo_Caym_other_03";
	public const string vo_Caym_other_04="vo_Caym_other_04";
	public const string vo_Caym_other_05="vo_Caym_other_05";
	public const string vo_Caym_other_06="vo_Caym_other_06";
	public const string vo_Caym_skill_01="vo_Caym_skill_01";
	public const string vo_Caym_skill_02="vo_Caym_skill_02";
	public const string vo_Caym_summon_01="vo_Caym_summon_01";
	
	/// <summary>
	/// vo_El is the largest group, with 97 keys in a layout of its own. It has bazaar 01 to 03, dl
	/// 01 to 03, home 01 to 18, kakeai 01 to 43, login 01 to 02, other 01 to 04 and five pv keys.
	/// It also has rankup, raresummon and result 01 to 02, shop 01 to 03, summon 01 to 02 and
	/// tutorial 01 to 08. It has no battle, chara or skill keys.
	/// </summary>
	public const string vo_El_bazaar_01="vo_El_bazaar_01";
	public const string vo_El_bazaar_02="vo_El_bazaar_02";
	public const string vo_El_bazaar_03="vo_El_bazaar_03";
	public const string vo_El_dl_01="vo_El_dl_01";
	public const string vo_El_dl_02="vo_El_dl_02";
	public const string vo_El_dl_03="vo_El_dl_03";
	/// <summary>
	/// The El home run stops at 18, and Ado's stops at 10. Code that steps home_01 to home_20 for
	/// every group would form values that are not declared for these two.
	/// </summary>
	public const string vo_El_home_01="vo_El_home_01";
	public const string vo_El_home_02="vo_El_home_02";
	public const string vo_El_home_03="vo_El_home_03";
	public const string vo_El_home_04="vo_El_home_04";
	public const string vo_El_home_05="vo_El_home_05";
	public const string vo_El_home_06="vo_El_home_06";
	public const string vo_El_home_07="vo_El_home_07";
	public const string vo_El_home_08="vo_El_home_08";
	public const string vo_El_home_09="vo_El_home_09";
	public const string vo_El_home_10="vo_El_home_10";
	public const string vo_El_home_11="vo_El_home_11";
	public const string vo_El_home_12="vo_El_home_12";
	public const string vo_El_home_13="vo_El_home_13";
	public const string vo_El_home_14="vo_El_home_14";
	public const string vo_El_home_15="vo_El_home_15";
	public const string vo_El_home_16="vo_El_home_16";
	public const string vo_El_home_17="vo_El_home_17";
	public const string vo_El_home_18="vo_El_home_18";
	/// <summary>
	/// kakeai runs 01 to 43 here against 39 for Ado, so the two groups share the category but not
	/// its length.
	/// </summary>
	public const string vo_El_kakeai_01="vo_El_kakeai_01";
	public const string vo_El_kakeai_02="vo_El_kakeai_02";
	public const string vo_El_kakeai_03="vo_El_kakeai_03";
	public const string vo_El_kakeai_04="vo_El_kakeai_04";
	public const string vo_El_kakeai_05="vo_El_kakeai_05";
	public const string vo_El_kakeai_06="vo_El_kakeai_06";
	public const string vo_El_kakeai_07="vo_El_kakeai_07";
	public const string vo_El_kakeai_08="vo_El_kakeai_08";
	public const string vo_El_kakeai_09="vo_El_kakeai_09";
	public const string vo_El_kakeai_10="vo_El_kakeai_10";
	public const string vo_El_kakeai_11="vo_El_kakeai_11";
	public const string vo_El_kakeai_12="vo_El_kakeai_12";
	public const string vo_El_kakeai_13="vo_El_kakeai_13";
	public const string vo_El_kakeai_14="vo_El_kakeai_14";
	public const string vo_El_kakeai_15="vo_El_kakeai_15";
	public const string vo_El_kakeai_16="vo_El_kakeai_16";
	public const string vo_El_kakeai_17="vo_El_kakeai_17";
	public const string vo_El_kakeai_18="vo_El_kakeai_18";
	public const string vo_El_kakeai_19="vo_El_kakeai_19";
	public const string vo_El_kakeai_20="vo_El_kakeai_20";
	public const string vo_El_kakeai_21="vo_El_kakeai_21";
	public const string vo_El_kakeai_22="vo_El_kakeai_22";
	public const string vo_El_kakeai_23="vo_El_kakeai_23";
	public const string vo_El_kakeai_24="vo_El_kakeai_24";
	public const string vo_El_kakeai_25="vo_El_kakeai_25";
	public const string vo_El_kakeai_26="vo_El_kakeai_26";
	public const string vo_El_kakeai_27="vo_El_kakeai_27";
	public const string vo_El_kakeai_28="vo_El_kakeai_28";
	public const string vo_El_kakeai_29="vo_El_kakeai_29";
	public const string vo_El_kakeai_30="vo_El_kakeai_30";
	public const string vo_El_kakeai_31="vo_El_kakeai_31";
	public const string vo_El_kakeai_32="vo_El_kakeai_32";
	public const string vo_El_kakeai_33="vo_El_kakeai_33";
	public const string vo_El_kakeai_34="vo_El_kakeai_34";
	public const string vo_El_kakeai_35="vo_El_kakeai_35";
	public const string vo_El_kakeai_36="vo_El_kakeai_36";
	public const string vo_El_kakeai_37="vo_El_kakeai_37";
	public const string vo_El_kakeai_38="vo_El_kakeai_38";
	public const string vo_El_kakeai_39="vo_El_kakeai_39";
	public const string vo_El_kakeai_40="vo_El_kakeai_40";
	public const string vo_El_kakeai_41="vo_El_kakeai_41";
	public const string vo_El_kakeai_42="vo_El_kakeai_42";
	public const string vo_El_kakeai_43="vo_El_kakeai_43";
	/// <summary>
	/// login keys appear only in the El group. They sort after kakeai and before other because 'l'
	/// falls between 'k' and 'o'.
	/// </summary>
	public const string vo_El_login_01="vo_El_login_01";
	public const string vo_El_login_02="vo_El_login_02";
	public const string vo_El_other_01="vo_El_other_01";
	public const string vo_El_other_02="vo_El_other_02";
	public const string vo_El_other_03="vo_El_other_03";
	public const string vo_El_other_04="vo_El_other_04";
	public const string vo_El_pv_01="vo_El_pv_01";
	/// <summary>
	/// pv_01_13sec is a separate key with its own value. It sorts directly after pv_01, which is
	/// its prefix, and before pv_02, giving five pv keys under four numbers.
	/// </summary>
	public const string vo_El_pv_01_13sec="vo_El_pv_01_13sec";
	public const string vo_El_pv_02="vo_El_pv_02";
	public const string vo_El_pv_03="vo_El_pv_03";
	public const string vo_El_pv_04="vo_El_pv_04";
	public const string vo_El_rankup_01="vo_El_rankup_01";
	public const string vo_El_rankup_02="vo_El_rankup_02";
	/// <summary>
	/// raresummon, result, shop, summon and tutorial follow in ordinal order. raresummon precedes
	/// result because 'a' comes before 'e' at the second letter, and summon follows shop because
	/// 'u' sorts after 'h'.
	/// </summary>
	public const string vo_El_raresummon_01="vo_El_raresummon_01";
	public const string vo_El_raresummon_02="vo_El_raresummon_02";
	public const string vo_El_result_01="vo_El_result_01";
	public const string vo_El_result_02="vo_El_result_02";
	public const string vo_El_shop_01="vo_El_shop_01";
	public const string vo_El_shop_02="vo_El_shop_02";
	public const string vo_El_shop_03="vo_El_shop_03";
	public const string vo_El_summon_01="vo_El_summon_01";
	public const string vo_El_summon_02="vo_El_summon_02";
	/// <summary>
	/// tutorial 01 to 08 appear only in the El group and close it.
	/// </summary>
	public const string vo_El_tutorial_01="vo_El_tutorial_01";
	public const string vo_El_tutorial_02="vo_El_tutorial_02";
	public const string vo_El_tutorial_03="vo_El_tutorial_03";
	public const string vo_El_tutorial_04="vo_El_tutorial_04";
	public const string vo_El_tutorial_05="vo_El_tutorial_05";
	public const string vo_El_tutorial_06="vo_El_tutorial_06";
	public const string vo_El_tutorial_07="vo_El_tutorial_07";
	public const string vo_El_tutorial_08="vo_El_tutorial_08";
	
	/// <summary>
	/// vo_Forne has 45 keys in Amy's layout.
	/// </summary>
	public const string vo_Forne_battle_01="vo_Forne_battle_01";
	public const string vo_Forne_battle_02="vo_Forne_battle_02";
	public const string vo_Forne_battle_03="vo_Forne_battle_03";
	public const string vo_Forne_battle_04="vo_Forne_battle_04";
	public const string vo_Forne_battle_05="vo_Forne_battle_05";
	public const string vo_Forne_battle_06="vo_Forne_battle_06";
	public const string vo_Forne_chara_01="vo_Forne_chara_01";
	public const string vo_Forne_chara_02="vo_Forne_chara_02";
	public const string vo_Forne_chara_03="vo_Forne_chara_03";
	public const string vo_Forne_chara_04="vo_Forne_chara_04";
	public const string vo_Forne_chara_05="vo_Forne_chara_05";
	public const string vo_Forne_chara_06="vo_Forne_chara_06";
	public const string vo_Forne_chara_07="vo_Forne_chara_07";
	public const string vo_Forne_chara_08="vo_Forne_chara_08";
	public const string vo_Forne_chara_09="vo_Forne_chara_09";
	public const string vo_Forne_dl_01="vo_Forne_dl_01";
	public const string vo_Forne_dl_02="vo_Forne_dl_02";
	public const string vo_Forne_home_01="vo_Forne_home_01";
	public const string vo_Forne_home_02="vo_Forne_home_02";
	public const string vo_Forne_home_03="vo_Forne_home_03";
	public const string vo_Forne_home_04="vo_Forne_home_04";
	public const string vo_Forne_home_05="vo_Forne_home_05";
	public const string vo_Forne_home_06="vo_Forne_home_06";
	public const string vo_Forne_home_07="vo_Forne_home_07";
	public const string vo_Forne_home_08="vo_Forne_home_08";
	public const string vo_Forne_home_09="vo_Forne_home_09";
	public const string vo_Forne_home_10="vo_Forne_home_10";
	public const string vo_Forne_home_11="vo_Forne_home_11";
	public const string vo_Forne_home_12="vo_Forne_home_12";
	public const string vo_Forne_home_13="vo_Forne_home_13";
	public const string vo_Forne_home_14="vo_Forne_home_14";
	public const string vo_Forne_home_15="vo_Forne_home_15";
	public const string vo_Forne_home_16="vo_Forne_home_16";
	public const string vo_Forne_home_17="vo_Forne_home_17";
	public const string vo_Forne_home_18="vo_Forne_home_18";
	public const string vo_Forne_home_19="vo_Forne_home_19";
	public const string vo_Forne_home_20="vo_Forne_home_20";
	public const string vo_Forne_other_01="vo_Forne_other_01";
	public const string vo_Forne_other_02="vo_Forne_other_02";
	public const string vo_Forne_other_03="vo_Forne_other_03";
	public const string vo_Forne_other_04="vo_Forne_other_04";
	public const string vo_Forne_pv_01="vo_Forne_pv_01";
	public const string vo_Forne_skill_01="vo_Forne_skill_01";
	public const string vo_Forne_skill_02="vo_Forne_skill_02";
	public const string vo_Forne_summon_01="vo_Forne_summon_01";
	
	/// <summary>
	/// vo_Furf has 46 keys in Asta's layout, with summon 01 to 02. Furf follows Forne because 'u'
	/// sorts after 'o'.
	/// </summary>
	public const string vo_Furf_battle_01="vo_Furf_battle_01";
	public const string vo_Furf_battle_02="vo_Furf_battle_02";
	public const string vo_Furf_battle_03="vo_Furf_battle_03";
	public const string vo_Furf_battle_04="vo_Furf_battle_04";
	public const string vo_Furf_battle_05="vo_Furf_battle_05";
	public const string vo_Furf_battle_06="vo_Furf_battle_06";
	public const string vo_Furf_chara_01="vo_Furf_chara_01";
	public const string vo_Furf_chara_02="vo_Furf_chara_02";
	public const string vo_Furf_chara_03="vo_Furf_chara_03";
	public const string vo_Furf_chara_04="vo_Furf_chara_04";
	public const string vo_Furf_chara_05="vo_Furf_chara_05";
	public const string vo_Furf_chara_06="vo_Furf_chara_06";
	public const string vo_Furf_chara_07="vo_Furf_chara_07";
	public const string vo_Furf_chara_08="vo_Furf_chara_08";
	public const string vo_Furf_chara_09="vo_Furf_chara_09";
	public const string vo_Furf_dl_01="vo_Furf_dl_01";
	public const string vo_Furf_dl_02="vo_Furf_dl_02";
	public const string vo_Furf_home_01="vo_Furf_home_01";
	public const string vo_Furf_home_02="vo_Furf_home_02";
	public const string vo_Furf_home_03="vo_Furf_home_03";
	public const string vo_Furf_home_04="vo_Furf_home_04";
	public const string vo_Furf_home_05="vo_Furf_home_05";
	public const string vo_Furf_home_06="vo_Furf_home_06";
	public const string vo_Furf_home_07="vo_Furf_home_07";
	public const string vo_Furf_home_08="vo_Furf_home_08";
	public const string vo_Furf_home_09="vo_Furf_home_09";
	public const string vo_Furf_home_10="vo_Furf_home_10";
	public const string vo_Furf_home_11="vo_Furf_home_11";
	public const string vo_Furf_home_12="vo_Furf_home_12";
	public const string vo_Furf_home_13="vo_Furf_home_13";
	public const string vo_Furf_home_14="vo_Furf_home_14";
	public const string vo_Furf_home_15="vo_Furf_home_15";
	public const string vo_Furf_home_16="vo_Furf_home_16";
	public const string vo_Furf_home_17="vo_Furf_home_17";
	public const string vo_Furf_home_18="vo_Furf_home_18";
	public const string vo_Furf_home_19="vo_Furf_home_19";
	public const string vo_Furf_home_20="vo_Furf_home_20";
	public const string vo_Furf_other_01="vo_Furf_other_01";
	public const string vo_Furf_other_02="vo_Furf_other_02";
	public const string vo_Furf_other_03="vo_Furf_other_03";
	public const string vo_Furf_other_04="vo_Furf_other_04";
	public const string vo_Furf_pv_01="vo_Furf_pv_01";
	public const string vo_Furf_skill_01="vo_Furf_skill_01";
	public const string vo_Furf_skill_02="vo_Furf_skill_02";
	public const string vo_Furf_summon_01="vo_Furf_summon_01";
	public const string vo_Furf_summon_02="vo_Furf_summon_02";
	
	/// <summary>
	/// vo_Glas has 46 keys: Asmo's layout (other 02 to 06, no pv) plus a third dl key, dl_02_2.
	/// </summary>
	public const string vo_Glas_battle_01="vo_Glas_battle_01";
	public const string vo_Glas_battle_02="vo_Glas_battle_02";
	public const string vo_Glas_battle_03="vo_Glas_battle_03";
	public const string vo_Glas_battle_04="vo_Glas_battle_04";
	public const string vo_Glas_battle_05="vo_Glas_battle_05";
	public const string vo_Glas_battle_06="vo_Glas_battle_06";
	public const string vo_Glas_chara_01="vo_Glas_chara_01";
	public const string vo_Glas_chara_02="vo_Glas_chara_02";
	public const string vo_Glas_chara_03="vo_Glas_chara_03";
	public const string vo_Glas_chara_04="vo_Glas_chara_04";
	public const string vo_Glas_chara_05="vo_Glas_chara_05";
	public const string vo_Glas_chara_06="vo_Glas_chara_06";
	public const string vo_Glas_chara_07="vo_Glas_chara_07";
	public const string vo_Glas_chara_08="vo_Glas_chara_08";
	public const string vo_Glas_chara_09="vo_Glas_chara_09";
	public const string vo_Glas_dl_01="vo_Glas_dl_01";
	public const string vo_Glas_dl_02="vo_Glas_dl_02";
	/// <summary>
	/// dl_02_2 extends dl_02 the way battle_02_edit01 extends battle_02 in Bala, and it sorts right
	/// after dl_02 for the same prefix reason.
	/// </summary>
	public const string vo_Glas_dl_02_2="vo_Glas_dl_02_2";
	public const string vo_Glas_home_01="vo_Glas_home_01";
	public const string vo_Glas_home_02="vo_Glas_home_02";
	public const string vo_Glas_home_03="vo_Glas_home_03";
	public const string vo_Glas_home_04="vo_Glas_home_04";
	public const string vo_Glas_home_05="vo_Glas_home_05";
	public const string vo_Glas_home_06="vo_Glas_home_06";
	public const string vo_Glas_home_07="vo_Glas_home_07";
	public const string vo_Glas_home_08="vo_Glas_home_08";
	public const string vo_Glas_home_09="vo_Glas_home_09";
	public const string vo_Glas_home_10="vo_Glas_home_10";
	public const string vo_Glas_home_11="vo_Glas_home_11";
	public const string vo_Glas_home_12="vo_Glas_home_12";
	public const string vo_Glas_home_13="vo_Glas_home_13";
	public const string vo_Glas_home_14="vo_Glas_home_14";
	public const string vo_Glas_home_15="vo_Glas_home_15";
	public const string vo_Glas_home_16="vo_Glas_home_16";
	public const string vo_Glas_home_17="vo_Glas_home_17";
	public const string vo_Glas_home_18="vo_Glas_home_18";
	public const string vo_Glas_home_19="vo_Glas_home_19";
	public const string vo_Glas_home_20="vo_Glas_home_20";
	public const string vo_Glas_other_02="vo_Glas_other_02";
	public const string vo_Glas_other_03="vo_Glas_other_03";
	public const string vo_Glas_other_04="vo_Glas_other_04";
	public const string vo_Glas_other_05="vo_Glas_other_05";
	public const string vo_Glas_other_06="vo_Glas_other_06";
	public const string vo_Glas_skill_01="vo_Glas_skill_01";
	public const string vo_Glas_skill_02="vo_Glas_skill_02";
	public const string vo_Glas_summon_01="vo_Glas_summon_01";
	
	/// <summary>
	/// vo_Grem has 46 keys in Asta's layout. Grem follows Glas because 'r' sorts after 'l'.
	/// </summary>
	public const string vo_Grem_battle_01="vo_Grem_battle_01";
	public const string vo_Grem_battle_02="vo_Grem_battle_02";
	public const string vo_Grem_battle_03="vo_Grem_battle_03";
	public const string vo_Grem_battle_04="vo_Grem_battle_04";
	public const string vo_Grem_battle_05="vo_Grem_battle_05";
	public const string vo_Grem_battle_06="vo_Grem_battle_06";
	public const string vo_Grem_chara_01="vo_Grem_chara_01";
	public const string vo_Grem_chara_02="vo_Grem_chara_02";
	public const string vo_Grem_chara_03="vo_Grem_chara_03";
	public const string vo_Grem_chara_04="vo_Grem_chara_04";
	public const string vo_Grem_chara_05="vo_Grem_chara_05";
	public const string vo_Grem_chara_06="vo_Grem_chara_06";
	public const string vo_Grem_chara_07="vo_Grem_chara_07";
	public const string vo_Grem_chara_08="vo_Grem_chara_08";
	public const string vo_Grem_chara_09="vo_Grem_chara_09";
	public const string vo_Grem_dl_01="vo_Grem_dl_01";
	public const string vo_Grem_dl_02="vo_Grem_dl_02";
	public const string vo_Grem_home_01="vo_Grem_home_01";
	public const string vo_Grem_home_02="vo_Grem_home_02";
	public const string vo_Grem_home_03="vo_Grem_home_03";
	public const string vo_Grem_home_04="vo_Grem_home_04";
	public const string vo_Grem_home_05="vo_Grem_home_05";
	public const string vo_Grem_home_06="vo_Grem_home_06";
	public const string vo_Grem_home_07="vo_Grem_home_07";
	public const string vo_Grem_home_08="vo_Grem_home_08";
	public const string vo_Grem_home_09="vo_Grem_home_09";
	public const string vo_Grem_home_10="vo_Grem_home_10";
	public const string vo_Grem_home_11="vo_Grem_home_11";
	public const string vo_Grem_home_12="vo_Grem_home_12";
	public const string vo_Grem_home_13="vo_Grem_home_13";
	public const string vo_Grem_home_14="vo_Grem_home_14";
	public const string vo_Grem_home_15="vo_Grem_home_15";
	public const string vo_Grem_home_16="vo_Grem_home_16";
	public const string vo_Grem_home_17="vo_Grem_home_17";
	public const string vo_Grem_home_18="vo_Grem_home_18";
	public const string vo_Grem_home_19="vo_Grem_home_19";
	public const string vo_Grem_home_20="vo_Grem_home_20";
	public const string vo_Grem_other_01="vo_Grem_other_01";
	public const string vo_Grem_other_02="vo_Grem_other_02";
	public const string vo_Grem_other_03="vo_Grem_other_03";
	public const string vo_Grem_other_04="vo_Grem_other_04";
	public const string vo_Grem_pv_01="vo_Grem_pv_01";
	public const string vo_Grem_skill_01="vo_Grem_skill_01";
	public const string vo_Grem_skill_02="vo_Grem_skill_02";
	public const string vo_Grem_summon_01="vo_Grem_summon_01";
	public const string vo_Grem_summon_02="vo_Grem_summon_02";
	
	/// <summary>
	/// vo_Kime has 45 keys in Asmo's layout.
	/// </summary>
	public const string vo_Kime_battle_01="vo_Kime_battle_01";
	public const string vo_Kime_battle_02="vo_Kime_battle_02";
	public const string vo_Kime_battle_03="vo_Kime_battle_03";
	public const string vo_Kime_battle_04="vo_Kime_battle_04";
	public const string vo_Kime_battle_05="vo_Kime_battle_05";
	public const string vo_Kime_battle_06="vo_Kime_battle_06";
	public const string vo_Kime_chara_01="vo_Kime_chara_01";
	public const string vo_Kime_chara_02="vo_Kime_chara_02";
	public const string vo_Kime_chara_03="vo_Kime_chara_03";
	public const string vo_Kime_chara_04="vo_Kime_chara_04";
	public const string vo_Kime_chara_05="vo_Kime_chara_05";
	public const string vo_Kime_chara_06="vo_Kime_chara_06";
	public const string vo_Kime_chara_07="vo_Kime_chara_07";
	public const string vo_Kime_chara_08="vo_Kime_chara_08";
	public const string vo_Kime_chara_09="vo_Kime_chara_09";
	public const string vo_Kime_dl_01="vo_Kime_dl_01";
	public const string vo_Kime_dl_02="vo_Kime_dl_02";
	public const string vo_Kime_home_01="vo_Kime_home_01";
	public const string vo_Kime_home_02="vo_Kime_home_02";
	public const string vo_Kime_home_03="vo_Kime_home_03";
	public const string vo_Kime_home_04="vo_Kime_home_04";
	public const string vo_Kime_home_05="vo_Kime_home_05";
	public const string vo_Kime_home_06="vo_Kime_home_06";
	public const string vo_Kime_home_07="vo_Kime_home_07";
	public const string vo_Kime_home_08="vo_Kime_home_08";
	public const string vo_Kime_home_09="vo_Kime_home_09";
	public const string vo_Kime_home_10="vo_Kime_home_10";
	public const string vo_Kime_home_11="vo_Kime_home_11";
	public const string vo_Kime_home_12="vo_Kime_home_12";
	public const string vo_Kime_home_13="vo_Kime_home_13";
	public const string vo_Kime_home_14="vo_Kime_home_14";
	public const string vo_Kime_home_15="vo_Kime_home_15";
	public const string vo_Kime_home_16="vo_Kime_home_16";
	public const string vo_Kime_home_17="vo_Kime_home_17";
	public const string vo_Kime_home_18="vo_Kime_home_18";
	public const string vo_Kime_home_19="vo_Kime_home_19";
	public const string vo_Kime_home_20="vo_Kime_home_20";
	public const string vo_Kime_other_02="vo_Kime_other_02";
	public const string vo_Kime_other_03="vo_Kime_other_03";
	public const string vo_Kime_other_04="vo_Kime_other_04";
	public const string vo_Kime_other_05="vo_Kime_other_05";
	public const string vo_Kime_other_06="vo_Kime_other_06";
	public const string vo_Kime_skill_01="vo_Kime_skill_01";
	public const string vo_Kime_skill_02="vo_Kime_skill_02";
	public const string vo_Kime_summon_01="vo_Kime_summon_01";
	
	/// <summary>
	/// vo_March has 45 keys in Asmo's layout.
	/// </summary>
	public const string vo_March_battle_01="vo_March_battle_01";
	public const string vo_March_battle_02="vo_March_battle_02";
	public const string vo_March_battle_03="vo_March_battle_03";
	public const string vo_March_battle_04="vo_March_battle_04";
	public const string vo_March_battle_05="vo_March_battle_05";
	public const string vo_March_battle_06="vo_March_battle_06";
	public const string vo_March_chara_01="vo_March_chara_01";
	public const string vo_March_chara_02="vo_March_chara_02";
	public const string vo_March_chara_03="vo_March_chara_03";
	public const string vo_March_chara_04="vo_March_chara_04";
	public const string vo_March_chara_05="vo_March_chara_05";
	public const string vo_March_chara_06="vo_March_chara_06";
	public const string vo_March_chara_07="vo_March_chara_07";
	public const string vo_March_chara_08="vo_March_chara_08";
	public const string vo_March_chara_09="vo_March_chara_09";
	public const string vo_March_dl_01="vo_March_dl_01";
	public const string vo_March_dl_02="vo_March_dl_02";
	public const string vo_March_home_01="vo_March_home_01";
	public const string vo_March_home_02="vo_March_home_02";
	public const string vo_March_home_03="vo_March_home_03";
	public const string vo_March_home_04="vo_March_home_04";
	public const string vo_March_home_05="vo_March_home_05";
	public const string vo_March_home_06="vo_March_home_06";
	public const string vo_March_home_07="vo_March_home_07";
	public const string vo_March_home_08="vo_March_home_08";
	public const string vo_March_home_09="vo_March_home_09";
	public const string vo_March_home_10="vo_March_home_10";
	public const string vo_March_home_11="vo_March_home_11";
	public const string vo_March_home_12="vo_March_home_12";
	public const string vo_March_home_13="vo_March_home_13";
	public const string vo_March_home_14="vo_March_home_14";
	public const string vo_March_home_15="vo_March_home_15";
	public const string vo_March_home_16="vo_March_home_16";
	public const string vo_March_home_17="vo_March_home_17";
	public const string vo_March_home_18="vo_March_home_18";
	public const string vo_March_home_19="vo_March_home_19";
	public const string vo_March_home_20="vo_March_home_20";
	public const string vo_March_other_02="vo_March_other_02";
	public const string vo_March_other_03="vo_March_other_03";
	public const string vo_March_other_04="vo_March_other_04";
	public const string vo_March_other_05="vo_March_other_05";
	public const string vo_March_other_06="vo_March_other_06";
	public const string vo_March_skill_01="vo_March_skill_01";
	public const string vo_March_skill_02="vo_March_skill_02";
	public const string vo_March_summon_01="vo_March_summon_01";
	
	/// <summary>
	/// vo_Paymo has 46 keys: Asmo's layout plus a 21st home key.
	/// </summary>
	public const string vo_Paymo_battle_01="vo_Paymo_battle_01";
	public const string vo_Paymo_battle_02="vo_Paymo_battle_02";
	public const string vo_Paymo_battle_03="vo_Paymo_battle_03";
	public const string vo_Paymo_battle_04="vo_Paymo_battle_04";
	public const string vo_Paymo_battle_05="vo_Paymo_battle_05";
	public const string vo_Paymo_battle_06="vo_Paymo_battle_06";
	public const string vo_Paymo_chara_01="vo_Paymo_chara_01";
	public const string vo_Paymo_chara_02="vo_Paymo_chara_02";
	public const string vo_Paymo_chara_03="vo_Paymo_chara_03";
	public const string vo_Paymo_chara_04="vo_Paymo_chara_04";
	public const string vo_Paymo_chara_05="vo_Paymo_chara_05";
	public const string vo_Paymo_chara_06="vo_Paymo_chara_06";
	public const string vo_Paymo_chara_07="vo_Paymo_chara_07";
	public const string vo_Paymo_chara_08="vo_Paymo_chara_08";
	public const string vo_Paymo_chara_09="vo_Paymo_chara_09";
	public const string vo_Paymo_dl_01="vo_Paymo_dl_01";
	public const string vo_Paymo_dl_02="vo_Paymo_dl_02";
	public const string vo_Paymo_home_01="vo_Paymo_home_01";
	public const string vo_Paymo_home_02="vo_Paymo_home_02";
	public const string vo_Paymo_home_03="vo_Paymo_home_03";
	public const string vo_Paymo_home_04="vo_Paymo_home_04";
	public const string vo_Paymo_home_05="vo_Paymo_home_05";
	public const string vo_Paymo_home_06="vo_Paymo_home_06";
	public const string vo_Paymo_home_07="vo_Paymo_home_07";
	public const string vo_Paymo_home_08="vo_Paymo_home_08";
	public const string vo_Paymo_home_09="vo_Paymo_home_09";
	public const string vo_Paymo_home_10="vo_Paymo_home_10";
	public const string vo_Paymo_home_11="vo_Paymo_home_11";
	public const string vo_Paymo_home_12="vo_Paymo_home_12";
	public const string vo_Paymo_home_13="vo_Paymo_home_13";
	public const string vo_Paymo_home_14="vo_Paymo_home_14";
	public const string vo_Paymo_home_15="vo_Paymo_home_15";
	public const string vo_Paymo_home_16="vo_Paymo_home_16";
	public const string vo_Paymo_home_17="vo_Paymo_home_17";
	public const string vo_Paymo_home_18="vo_Paymo_home_18";
	public const string vo_Paymo_home_19="vo_Paymo_home_19";
	public const string vo_Paymo_home_20="vo_Paymo_home_20";
	/// <summary>
	/// home_21 is the only home key numbered past 20 in any group. It keeps the two-digit width, so
	/// it sorts after home_20.
	/// </summary>
	public const string vo_Paymo_home_21="vo_Paymo_home_21";
	public const string vo_Paymo_other_02="vo_Paymo_other_02";
	public const string vo_Paymo_other_03="vo_Paymo_other_03";
	public const string vo_Paymo_other_04="vo_Paymo_other_04";
	public const string vo_Paymo_other_05="vo_Paymo_other_05";
	public const string vo_Paymo_other_06="vo_Paymo_other_06";
	public const string vo_Paymo_skill_01="vo_Paymo_skill_01";
	public const string vo_Paymo_skill_02="vo_Paymo_skill_02";
	public const string vo_Paymo_summon_01="vo_Paymo_summon_01";
	
	/// <summary>
	/// vo_Sama has 53 keys in Aza's layout.
	/// </summary>
	public const string vo_Sama_battle_01="vo_Sama_battle_01";
	public const string vo_Sama_battle_02="vo_Sama_battle_02";
	public const string vo_Sama_battle_03="vo_Sama_battle_03";
	public const string vo_Sama_battle_04="vo_Sama_battle_04";
	public const string vo_Sama_battle_05="vo_Sama_battle_05";
	public const string vo_Sama_battle_06="vo_Sama_battle_06";
	public const string vo_Sama_chara_01="vo_Sama_chara_01";
	public const string vo_Sama_chara_02="vo_Sama_chara_02";
	public const string vo_Sama_chara_03="vo_Sama_chara_03";
	public const string vo_Sama_chara_04="vo_Sama_chara_04";
	public const string vo_Sama_chara_05="vo_Sama_chara_05";
	public const string vo_Sama_chara_06="vo_Sama_chara_06";
	public const string vo_Sama_chara_07="vo_Sama_chara_07";
	public const string vo_Sama_chara_08="vo_Sama_chara_08";
	public const string vo_Sama_chara_09="vo_Sama_chara_09";
	public const string vo_Sama_dl_01="vo_Sama_dl_01";
	public const string vo_Sama_dl_02="vo_Sama_dl_02";
	public const string vo_Sama_home_01="vo_Sama_home_01";
	public const string vo_Sama_home_02="vo_Sama_home_02";
	public const string vo_Sama_home_03="vo_Sama_home_03";
	public const string vo_Sama_home_04="vo_Sama_home_04";
	public const string vo_Sama_home_05="vo_Sama_home_05";
	public const string vo_Sama_home_06="vo_Sama_home_06";
	public const string vo_Sama_home_07="vo_Sama_home_07";
	public const string vo_Sama_home_08="vo_Sama_home_08";
	public const string vo_Sama_home_09="vo_Sama_home_09";
	public const string vo_Sama_home_10="vo_Sama_home_10";
	public const string vo_Sama_home_11="vo_Sama_home_11";
	public const string vo_Sama_home_12="vo_Sama_home_12";
	public const string vo_Sama_home_13="vo_Sama_home_13";
	public const string vo_Sama_home_14="vo_Sama_home_14";
	public const string vo_Sama_home_15="vo_Sama_home_15";
	public const string vo_Sama_home_16="vo_Sama_home_16";
	public const string vo_Sama_home_17="vo_Sama_home_17";
	public const string vo_Sama_home_18="vo_Sama_home_18";
	public const string vo_Sama_home_19="vo_Sama_home_19";
	public const string vo_Sama_home_20="vo_Sama_home_20";
	public const string vo_Sama_opeisho_01="vo_Sama_opeisho_01";
	public const string vo_Sama_other_01="vo_Sama_other_01";
	public const string vo_Sama_other_02="vo_Sama_other_02";
	public const string vo_Sama_other_03="vo_Sama_other_03";
	public const string vo_Sama_other_04="vo_Sama_other_04";
	public const string vo_Sama_pv_01="vo_Sama_pv_01";
	public const string vo_Sama_skill_01="vo_Sama_skill_01";
	public const string vo_Sama_skill_02="vo_Sama_skill_02";
	public const string vo_Sama_summon_01="vo_Sama_summon_01";
	public const string vo_Sama_vs_01="vo_Sama_vs_01";
	public const string vo_Sama_vs_02="vo_Sama_vs_02";
	public const string vo_Sama_vs_03="vo_Sama_vs_03";
	public const string vo_Sama_vs_04="vo_Sama_vs_04";
	public const string vo_Sama_vs_05="vo_Sama_vs_05";
	public const string vo_Sama_vs_06="vo_Sama_vs_06";
	public const string vo_Sama_vs_07="vo_Sama_vs_07";
	
	/// <summary>
	/// vo_Sata has 53 keys in Aza's layout. Sata follows Sama because 't' sorts after 'm'.
	/// </summary>
	public const string vo_Sata_battle_01="vo_Sata_battle_01";
	public const string vo_Sata_battle_02="vo_Sata_battle_02";
	public const string vo_Sata_battle_03="vo_Sata_battle_03";
	public const string vo_Sata_battle_04="vo_Sata_battle_04";
	public const string vo_Sata_battle_05="vo_Sata_battle_05";
	public const string vo_Sata_battle_06="vo_Sata_battle_06";
	public const string vo_Sata_chara_01="vo_Sata_chara_01";
	public const string vo_Sata_chara_02="vo_Sata_chara_02";
	public const string vo_Sata_chara_03="vo_Sata_chara_03";
	public const string vo_Sata_chara_04="vo_Sata_chara_04";
	public const string vo_Sata_chara_05="vo_Sata_chara_05";
	public const string vo_Sata_chara_06="vo_Sata_chara_06";
	public const string vo_Sata_chara_07="vo_Sata_chara_07";
	public const string vo_Sata_chara_08="vo_Sata_chara_08";
	public const string vo_Sata_chara_09="vo_Sata_chara_09";
	public const string vo_Sata_dl_01="vo_Sata_dl_01";
	public const string vo_Sata_dl_02="vo_Sata_dl_02";
	public const string vo_Sata_home_01="vo_Sata_home_01";
	public const string vo_Sata_home_02="vo_Sata_home_02";
	public const string vo_Sata_home_03="vo_Sata_home_03";
	public const string vo_Sata_home_04="vo_Sata_home_04";
	public const string vo_Sata_home_05="vo_Sata_home_05";
	public const string vo_Sata_home_06="vo_Sata_home_06";
	public const string vo_Sata_home_07="vo_Sata_home_07";
	public const string vo_Sata_home_08="vo_Sata_home_08";
	public const string vo_Sata_home_09="vo_Sata_home_09";
	public const string vo_Sata_home_10="vo_Sata_home_10";
	public const string vo_Sata_home_11="vo_Sata_home_11";
	public const string vo_Sata_home_12="vo_Sata_home_12";
	public const string vo_Sata_home_13="vo_Sata_home_13";
	public const string vo_Sata_home_14="vo_Sata_home_14";
	public const string vo_Sata_home_15="vo_Sata_home_15";
	public const string vo_Sata_home_16="vo_Sata_home_16";
	public const string vo_Sata_home_17="vo_Sata_home_17";
	public const string vo_Sata_home_18="vo_Sata_home_18";
	public const string vo_Sata_home_19="vo_Sata_home_19";
	public const string vo_Sata_home_20="vo_Sata_home_20";
	public const string vo_Sata_opeisho_01="vo_Sata_opeisho_01";
	public const string vo_Sata_other_01="vo_Sata_other_01";
	public const string vo_Sata_other_02="vo_Sata_other_02";
	public const string vo_Sata_other_03="vo_Sata_other_03";
	public const string vo_Sata_other_04="vo_Sata_other_04";
	public const string vo_Sata_pv_01="vo_Sata_pv_01";
	public const string vo_Sata_skill_01="vo_Sata_skill_01";
	public const string vo_Sata_skill_02="vo_Sata_skill_02";
	public const string vo_Sata_summon_01="vo_Sata_summon_01";
	public const string vo_Sata_vs_01="vo_Sata_vs_01";
	public const string vo_Sata_vs_02="vo_Sata_vs_02";
	public const string vo_Sata_vs_03="vo_Sata_vs_03";
	public const string vo_Sata_vs_04="vo_Sata_vs_04";
	public const string vo_Sata_vs_05="vo_Sata_vs_05";
	public const string vo_Sata_vs_06="vo_Sata_vs_06";
	public const string vo_Sata_vs_07="vo_Sata_vs_07";
	
	/// <summary>
	/// vo_Vassa has 47 keys: Asmo's layout plus a seventh battle key and a third skill key.
	/// </summary>
	public const string vo_Vassa_battle_01="vo_Vassa_battle_01";
	public const string vo_Vassa_battle_02="vo_Vassa_battle_02";
	public const string vo_Vassa_battle_03="vo_Vassa_battle_03";
	public const string vo_Vassa_battle_04="vo_Vassa_battle_04";
	public const string vo_Vassa_battle_05="vo_Vassa_battle_05";
	public const string vo_Vassa_battle_06="vo_Vassa_battle_06";
	/// <summary>
	/// battle_07 is the only battle key numbered past 06 in any group.
	/// </summary>
	public const string vo_Vassa_battle_07="vo_Vassa_battle_07";
	public const string vo_Vassa_chara_01="vo_Vassa_chara_01";
	public const string vo_Vassa_chara_02="vo_Vassa_chara_02";
	public const string vo_Vassa_chara_03="vo_Vassa_chara_03";
	public const string vo_Vassa_chara_04="vo_Vassa_chara_04";
	public const string vo_Vassa_chara_05="vo_Vassa_chara_05";
	public const string vo_Vassa_chara_06="vo_Vassa_chara_06";
	public const string vo_Vassa_chara_07="vo_Vassa_chara_07";
	public const string vo_Vassa_chara_08="vo_Vassa_chara_08";
	public const string vo_Vassa_chara_09="vo_Vassa_chara_09";
	public const string vo_Vassa_dl_01="vo_Vassa_dl_01";
	public const string vo_Vassa_dl_02="vo_Vassa_dl_02";
	public const string vo_Vassa_home_01="vo_Vassa_home_01";
	public const string vo_Vassa_home_02="vo_Vassa_home_02";
	public const string vo_Vassa_home_03="vo_Vassa_home_03";
	public const string vo_Vassa_home_04="vo_Vassa_home_04";
	public const string vo_Vassa_home_05="vo_Vassa_home_05";
	public const string vo_Vassa_home_06="vo_Vassa_home_06";
	public const string vo_Vassa_home_07="vo_Vassa_home_07";
	public const string vo_Vassa_home_08="vo_Vassa_home_08";
	public const string vo_Vassa_home_09="vo_Vassa_home_09";
	public const string vo_Vassa_home_10="vo_Vassa_home_10";
	public const string vo_Vassa_home_11="vo_Vassa_home_11";
	public const string vo_Vassa_home_12="vo_Vassa_home_12";
	public const string vo_Vassa_home_13="vo_Vassa_home_13";
	public const string vo_Vassa_home_14="vo_Vassa_home_14";
	public const string vo_Vassa_home_15="vo_Vassa_home_15";
	public const string vo_Vassa_home_16="vo_Vassa_home_16";
	public const string vo_Vassa_home_17="vo_Vassa_home_17";
	public const string vo_Vassa_home_18="vo_Vassa_home_18";
	public const string vo_Vassa_home_19="vo_Vassa_home_19";
	public const string vo_Vassa_home_20="vo_Vassa_home_20";
	public const string vo_Vassa_other_02="vo_Vassa_other_02";
	public const string vo_Vassa_other_03="vo_Vassa_other_03";
	public const string vo_Vassa_other_04="vo_Vassa_other_04";
	public const string vo_Vassa_other_05="vo_Vassa_other_05";
	public const string vo_Vassa_other_06="vo_Vassa_other_06";
	public const string vo_Vassa_skill_01="vo_Vassa_skill_01";
	public const string vo_Vassa_skill_02="vo_Vassa_skill_02";
	/// <summary>
	/// skill_03 is the only third skill key in any group.
	/// </summary>
	public const string vo_Vassa_skill_03="vo_Vassa_skill_03";
	public const string vo_Vassa_summon_01="vo_Vassa_summon_01";
	
	/// <summary>
	/// vo_Zaga has 45 keys in Amy's layout and is the last group with a capitalised token.
	/// </summary>
	public const string vo_Zaga_battle_01="vo_Zaga_battle_01";
	public const string vo_Zaga_battle_02="vo_Zaga_battle_02";
	public const string vo_Zaga_battle_03="vo_Zaga_battle_03";
	public const string vo_Zaga_battle_04="vo_Zaga_battle_04";
	public const string vo_Zaga_battle_05="vo_Zaga_battle_05";
	public const string vo_Zaga_battle_06="vo_Zaga_battle_06";
	public const string vo_Zaga_chara_01="vo_Zaga_chara_01";
	public const string vo_Zaga_chara_02="vo_Zaga_chara_02";
	public const string vo_Zaga_chara_03="vo_Zaga_chara_03";
	public const string vo_Zaga_chara_04="vo_Zaga_chara_04";
	public const string vo_Zaga_chara_05="vo_Zaga_chara_05";
	public const string vo_Zaga_chara_06="vo_Zaga_chara_06";
	public const string vo_Zaga_chara_07="vo_Zaga_chara_07";
	public const string vo_Zaga_chara_08="vo_Zaga_chara_08";
	public const string vo_Zaga_chara_09="vo_Zaga_chara_09";
	public const string vo_Zaga_dl_01="vo_Zaga_dl_01";
	public const string vo_Zaga_dl_02="vo_Zaga_dl_02";
	public const string vo_Zaga_home_01="vo_Zaga_home_01";
	public const string vo_Zaga_home_02="vo_Zaga_home_02";
	public const string vo_Zaga_home_03="vo_Zaga_home_03";
	public const string vo_Zaga_home_04="vo_Zaga_home_04";
	public const string vo_Zaga_home_05="vo_Zaga_home_05";
	public const string vo_Zaga_home_06="vo_Zaga_home_06";
	public const string vo_Zaga_home_07="vo_Zaga_home_07";
	public const string vo_Zaga_home_08="vo_Zaga_home_08";
	public const string vo_Zaga_home_09="vo_Zaga_home_09";
	public const string vo_Zaga_home_10="vo_Zaga_home_10";
	public const string vo_Zaga_home_11="vo_Zaga_home_11";
	public const string vo_Zaga_home_12="vo_Zaga_home_12";
	public const string vo_Zaga_home_13="vo_Zaga_home_13";
	public const string vo_Zaga_home_14="vo_Zaga_home_14";
	public const string vo_Zaga_home_15="vo_Zaga_home_15";
	public const string vo_Zaga_home_16="vo_Zaga_home_16";
	public const string vo_Zaga_home_17="vo_Zaga_home_17";
	public const string vo_Zaga_home_18="vo_Zaga_home_18";
	public const string vo_Zaga_home_19="vo_Zaga_home_19";
	public const string vo_Zaga_home_20="vo_Zaga_home_20";
	public const string vo_Zaga_other_01="vo_Zaga_other_01";
	public const string vo_Zaga_other_02="vo_Zaga_other_02";
	public const string vo_Zaga_other_03="vo_Zaga_other_03";
	public const string vo_Zaga_other_04="vo_Zaga_other_04";
	public const string vo_Zaga_pv_01="vo_Zaga_pv_01";
	public const string vo_Zaga_skill_01="vo_Zaga_skill_01";
	public const string vo_Zaga_skill_02="vo_Zaga_skill_02";
	public const string vo_Zaga_summon_01="vo_Zaga_summon_01";
	
	/// <summary>
	/// Starts the vo_op block of 81 keys, vo_op_01 to vo_op_81, which has no category token: the
	/// part after op is the number itself. The lowercase o puts the whole block after every
	/// capitalised token such as Zaga, because uppercase letters have lower character codes.
	/// </summary>
	public const string vo_op_01="vo_op_01";
	public const string vo_op_02="vo_op_02";
	public const string vo_op_03="vo_op_03";
	public const string vo_op_04="vo_op_04";
	public const string vo_op_05="vo_op_05";
	public const string vo_op_06="vo_op_06";
	public const string vo_op_07="vo_op_07";
	public const string vo_op_08="vo_op_08";
	public const string vo_op_09="vo_op_09";
	/// <summary>
	/// vo_op_10 follows vo_op_09 only because of the zero padding. Written as vo_op_9, the ninth
	/// key would sort after vo_op_81, since '9' is compared against '8'.
	/// </summary>
	public const string vo_op_10="vo_op_10";
	public const string vo_op_11="vo_op_11";
	public const string vo_op_12="vo_op_12";
	public const string vo_op_13="vo_op_13";
	public const string vo_op_14="vo_op_14";
	public const string vo_op_15="vo_op_15";
	public const string vo_op_16="vo_op_16";
	public const string vo_op_17="vo_op_17";
	public const string vo_op_18="vo_op_18";
	public const string vo_op_19="vo_op_19";
	public const string vo_op_20="vo_op_20";
	public const string vo_op_21="vo_op_21";
	public const string vo_op_22="vo_op_22";
	public const string vo_op_23="vo_op_23";
	public const string vo_op_24="vo_op_24";
	public const string vo_op_25="vo_op_25";
	public const string vo_op_26="vo_op_26";
	public const string vo_op_27="vo_op_27";
	public const string vo_op_28="vo_op_28";
	public const string vo_op_29="vo_op_29";
	public const string vo_op_30="vo_op_30";
	public const string vo_op_31="vo_op_31";
	public const string vo_op_32="vo_op_32";
	public const string vo_op_33="vo_op_33";
	public const string vo_op_34="vo_op_34";
	public const string vo_op_35="vo_op_35";
	public const string vo_op_36="vo_op_36";
	public const string vo_op_37="vo_op_37";
	public const string vo_op_38="vo_op_38";
	public const string vo_op_39="vo_op_39";
	public const string vo_op_40="vo_op_40";
	public const string vo_op_41="vo_op_41";
	public const string vo_op_42="vo_op_42";
	public const string vo_op_43="vo_op_43";
	public const string vo_op_44="vo_op_44";
	public const string vo_op_45="vo_op_45";
	public const string vo_op_46="vo_op_46";
	public const string vo_op_47="vo_op_47";
	public const string vo_op_48="vo_op_48";
	public const string vo_op_49="vo_op_49";
	public const string vo_op_50="vo_op_50";
	public const string vo_op_51="vo_op_51";
	public const string vo_op_52="vo_op_52";
	public const string vo_op_53="vo_op_53";
	public const string vo_op_54="vo_op_54";
	public const string vo_op_55="vo_op_55";
	public const string vo_op_56="vo_op_56";
	public const string vo_op_57="vo_op_57";
	public const string vo_op_58="vo_op_58";
	public const string vo_op_59="vo_op_59";
	public const string vo_op_60="vo_op_60";
	public const string vo_op_61="vo_op_61";
	public const string vo_op_62="vo_op_62";
	public const string vo_op_63="vo_op_63";
	public const string vo_op_64="vo_op_64";
	public const string vo_op_65="vo_op_65";
	public const string vo_op_66="vo_op_66";
	public const string vo_op_67="vo_op_67";
	public const string vo_op_68="vo_op_68";
	public const string vo_op_69="vo_op_69";
	public const string vo_op_70="vo_op_70";
	public const string vo_op_71="vo_op_71";
	public const string vo_op_72="vo_op_72";
	public const string vo_op_73="vo_op_73";
	public const string vo_op_74="vo_op_74";
	public const string vo_op_75="vo_op_75";
	public const string vo_op_76="vo_op_76";
	public const string vo_op_77="vo_op_77";
	public const string vo_op_78="vo_op_78";
	public const string vo_op_79="vo_op_79";
	public const string vo_op_80="vo_op_80";
	/// <summary>
	/// vo_op_81 is the last constant. The array below repeats the list from the first se_battleunit
	/// key through this one.
	/// </summary>
	public const string vo_op_81="vo_op_81";

    /// <summary>
    /// Holds the constants above in the order they are declared, so index 0 is
    /// se_battleunit_1013_attack and the last element is vo_op_81. The compiler does not check that
    /// the two listings agree. A constant added above but not here can still be used by name, but
    /// it is absent from any loop over this array. readonly fixes only the field's reference; the
    /// elements can still be assigned, and since there is one shared array, every reader would see
    /// such a write. The array is built when the type is first initialized.
    /// </summary>
    public static readonly string[] names = new string[]
    {
        se_battleunit_1013_attack,
        se_battleunit_1021_attack,
        se_battleunit_1022_attack,
        se_battleunit_1023_attack,
        se_battleunit_1024_attack,
        se_battleunit_1031_attack,
        se_battleunit_1112_attack,
        se_battleunit_1113_attack,
        se_battleunit_1114_attack,
        se_battleunit_1124_attack,
        se_battleunit_1131_attack,
        se_battleunit_1212_attack,
        se_battleunit_1213_attack,
        se_battleunit_1221_attack,
        se_battleunit_1311_attack,
        se_battleunit_1312_attack,
        se_battleunit_1313_attack,
        se_battleunit_1314_attack,
        se_battleunit_1321_attack,
        se_battleunit_1322_attack,
        se_battleunit_1323_attack,
        se_battleunit_1324_attack,
        se_battleunit_1411_attack,
        se_battleunit_1412_attack,
        se_battleunit_1413_attack,
        se_battleunit_1414_attack,
        se_battleunit_1422_attack,
        se_battleunit_2023_attack,
        se_battleunit_2024_attack,
        se_battleunit_2031_attack,
        se_battleunit_2032_attack,
        se_battleunit_2111_attack,
        se_battleunit_2114_attack,
        se_battleunit_2212_attack,
        se_battleunit_2213_attack,
        se_battleunit_2233_attack,
        se_battleunit_2311_attack,
        se_battleunit_2312_attack,
        se_battleunit_2313_attack,
        se_battleunit_2314_attack,
        se_battleunit_2321_attack,
        se_battleunit_2322_attack,
        se_battleunit_2412_attack,
        se_battleunit_2413_attack,
        se_battleunit_2414_attack,
        se_battleunit_2422_attack,
        se_battleunit_3012_attack,
        se_battleunit_3013_attack,
        se_battleunit_3021_attack,
        se_battleunit_3022_attack,
        se_battleunit_3034_attack,
        se_battleunit_3112_attack,
        se_battleunit_3113_attack,
        se_battleunit_3121_attack,
        se_battleunit_3124_attack,
        se_battleunit_3132_attack,
        se_battleunit_3133_attack,
        se_battleunit_3211_attack,
        se_battleunit_3221_attack,
        se_battleunit_3223_attack,
        se_battleunit_3232_attack,
        se_battleunit_3234_attack,
        se_battleunit_3311_attack,
        se_battleunit_3312_attack,
        se_battleunit_3321_attack,
        se_battleunit_3323_attack,
        se_battleunit_3324_attack,
        se_battleunit_3411_attack,
        se_battleunit_3413_attack,
        se_battleunit_3414_attack,
        se_battleunit_3422_attack,
        se_battleunit_3424_attack,
        se_battleunit_4023_attack,
        se_battleunit_4032_attack,
        se_battleunit_4133_attack,
        se_battleunit_4224_attack,
        se_battleunit_4233_attack,
        se_battleunit_4311_attack,
        se_battleunit_4411_attack,
        se_battleunit_4422_attack,
        se_battleunit_4424_attack,
        se_battleunit_5001_attack,
        se_battleunit_5002_attack,
        se_battleunit_5003_attack,
        se_battleunit_5004_attack,
        se_chip_1002_attack,
        se_chip_1002_magic,
        se_chip_1003_attack,
        se_chip_1003_magic,
        se_chip_1005_1_attack,
        se_chip_1005_1_magic,
        se_chip_1005_2_attack,
        se_chip_1005_2_magic,
        se_chip_1006_1_attack,
        se_chip_1006_1_magic,
        se_chip_1006_2_attack,
        se_chip_1006_2_magic,
        se_chip_1007_1_attack,
        se_chip_1007_1_magic,
        se_chip_1007_2_attack,
        se_chip_1007_2_magic,
        se_chip_1008_1_attack,
        se_chip_1008_1_magic,
        se_chip_1008_2_attack,
        se_chip_1008_2_magic,
        se_chip_1009_1_attack,
        se_chip_1009_1_magic,
        se_chip_1009_2_attack,
        se_chip_1009_2_magic,
        se_chip_1010_1_attack,
        se_chip_1010_1_magic,
        se_chip_1010_2_attack,
        se_chip_1010_2_magic,
        se_chip_1011_attack,
        se_chip_1011_magic,
        se_chip_1015_attack,
        se_chip_1015_magic,
        se_chip_1016_attack,
        se_chip_1016_magic,
        se_chip_1017_attack,
        se_chip_1017_magic,
        se_chip_1018_attack,
        se_chip_1018_magic,
        se_chip_1021_attack,
        se_chip_1021_magic,
        se_chip_1023_attack,
        se_chip_1023_magic,
        se_chip_1026_attack,
        se_chip_1026_magic,
        se_chip_1030_attack,
        se_chip_1030_magic,
        se_chip_1032_attack,
        se_chip_1032_magic,
        se_chip_1034_attack,
        se_chip_1034_magic,
        se_chip_1045_attack,
        se_chip_1047_attack,
        se_chip_1047_magic,
        se_chip_1049_attack,
        se_chip_1049_magic,
        se_chip_1050_attack,
        se_chip_1050_magic,
        se_chip_1052_attack,
        se_chip_1052_magic,
        se_chip_1055_attack,
        se_chip_1056_attack,
        se_chip_1058_attack,
        se_chip_1062_magic,
        se_chip_1063_attack,
        se_chip_1063_magic,
        se_chip_1067_attack,
        se_chip_1070_attack,
        se_chip_1071_attack,
        se_chip_1072_attack,
        se_chip_1074_magic,
        se_chip_1079_attack,
        se_chip_9001_attack,
        se_chip_9002_attack,
        se_chip_9003_attack,
        se_chip_9004_attack,
        se_chip_9005_magic,
        se_chip_9006_attack,
        se_chip_91013_attack,
        se_chip_91112_attack,
        se_chip_91221_attack,
        se_chip_91311_attack,
        se_chip_91422_attack,
        se_chip_92024_attack,
        se_chip_92031_attack,
        se_chip_92032_attack,
        se_chip_92213_attack,
        se_chip_92311_attack,
        se_chip_93013_attack,
        se_chip_93022_attack,
        se_chip_93112_attack,
        se_chip_93121_attack,
        se_chip_93211_attack,
        se_chip_94023_attack,
        se_chip_94032_attack,
        se_chip_94133_attack,
        se_chip_94233_attack,
        se_chip_94311_attack,
        se_chip_94424_attack,
        se_ef_Icicle,
        se_ef_abyss,
        se_ef_accelerate,
        se_ef_acidfall,
        se_ef_allcover,
        se_ef_angetsukoudan,
        se_ef_armorbreak,
        se_ef_arrow_rain,
        se_ef_assasinedge,
        se_ef_azazel,
        se_ef_azazelstrike,
        se_ef_backhandblow,
        se_ef_beastclow,
        se_ef_beelzebub,
        se_ef_beelzebubhell,
        se_ef_blastshot,
        se_ef_bloodweapon,
        se_ef_cherubimarrow,
        se_ef_circlerefre,
        se_ef_clossslash,
        se_ef_counterstance,
        se_ef_crescentmoon,
        se_ef_crimsonflare,
        se_ef_criticalrise,
        se_ef_crossreaper,
        se_ef_cure,
        se_ef_cycloneswing,
        se_ef_daiseijin,
        se_ef_dark,
        se_ef_darkcurtain,
        se_ef_darkdrive,
        se_ef_daten,
        se_ef_deathscythe,
        se_ef_detonationarrow,
        se_ef_divineaura,
        se_ef_doomjavelin,
        se_ef_doublethrust,
        se_ef_drain,
        se_ef_e_blow1,
        se_ef_e_blow2,
        se_ef_e_bloww,
        se_ef_e_claw1,
        se_ef_e_claw2,
        se_ef_e_claww,
        se_ef_e_confu,
        se_ef_e_dark1,
        se_ef_e_dark2,
        se_ef_e_fire1,
        se_ef_e_fire2,
        se_ef_e_holy1,
        se_ef_e_holy2,
        se_ef_e_poison1,
        se_ef_e_tackle1,
        se_ef_e_thrust1,
        se_ef_e_thrust2,
        se_ef_e_thrustw,
        se_ef_e_water1,
        se_ef_e_water2,
        se_ef_e_wind1,
        se_ef_e_wind2,
        se_ef_echocast,
        se_ef_elixir,
        se_ef_falconcircle,
        se_ef_falconkick,
        se_ef_fastcast,
        se_ef_feintdance,
        se_ef_finalstrike,
        se_ef_fire,
        se_ef_firecurtain,
        se_ef_firemine,
        se_ef_firepillar,
        se_ef_fireslash,
        se_ef_fortress,
        se_ef_freezingarrow,
        se_ef_fujin,
        se_ef_fullstomp,
        se_ef_gekkou,
        se_ef_genei,
        se_ef_gohou,
        se_ef_grandcross,
        se_ef_grandnebula,
        se_ef_guillotine,
        se_ef_headshot,
        se_ef_heal,
        se_ef_heavensrow,
        se_ef_hiheal,
        se_ef_homura,
        se_ef_hyojin,
        se_ef_hyosetsu,
        se_ef_implosion,
        se_ef_jihad,
        se_ef_jikeireisyou,
        se_ef_joheki,
        se_ef_judgment,
        se_ef_kajin,
        se_ef_kubikari,
        se_ef_lifecircle,
        se_ef_lightcurtain,
        se_ef_lightning,
        se_ef_lightningray,
        se_ef_maelstrom,
        se_ef_magicshield,
        se_ef_manachanneling,
        se_ef_meditation,
        se_ef_meiten,
        se_ef_multlock,
        se_ef_neckedge,
        se_ef_nightmaredoom,
        se_ef_onslaught,
        se_ef_parry,
        se_ef_pentathrust,
        se_ef_poison,
        se_ef_powerheal,
        se_ef_protection,
        se_ef_pumpkinwars,
        se_ef_recover,
        se_ef_regenbreak,
        se_ef_regene_hp,
        se_ef_ryujin,
        se_ef_sacramento,
        se_ef_samael,
        se_ef_samaelarrow,
        se_ef_sanctuary,
        se_ef_satanael,
        se_ef_satanaelblade,
        se_ef_seraphblade,
        se_ef_shadowreaper,
        se_ef_shine,
        se_ef_shinkeijin,
        se_ef_shinma,
        se_ef_shisen,
        se_ef_shisenranbu,
        se_ef_silencefist,
        se_ef_sonicboom,
        se_ef_speedbreak,
        se_ef_spellmaximize,
        se_ef_spinningarrow,
        se_ef_spiralhell,
        se_ef_stoneskin,
        se_ef_suijouki,
        se_ef_sworddance,
        se_ef_tensei,
        se_ef_tenshi,
        se_ef_tornadarrow,
        se_ef_triplethrust,
        se_ef_trislash,
        se_ef_venomedge,
        se_ef_venomstrike,
        se_ef_voltex,
        se_ef_vorpalblade,
        se_ef_vorpaledge,
        se_ef_water,
        se_ef_watercurtain,
        se_ef_watermine,
        se_ef_waterpillar,
        se_ef_weaksymbol,
        se_ef_weaponbreak,
        se_ef_wind,
        se_ef_windcurtain,
        se_ef_windmine,
        se_ef_windpillar,
        se_ev_aldra,
        se_ev_appear,
        se_ev_arrow,
        se_ev_arrowhit,
        se_ev_attack1,
        se_ev_attack2,
        se_ev_away,
        se_ev_belial,
        se_ev_bird,
        se_ev_blood,
        se_ev_book_light,
        se_ev_break1,
        se_ev_break2,
        se_ev_carriage,
        se_ev_carriage_stone,
        se_ev_change,
        se_ev_chara,
        se_ev_charatext,
        se_ev_cheer,
        se_ev_cloud,
        se_ev_collapse,
        se_ev_cut1,
        se_ev_cut2,
        se_ev_cut3,
        se_ev_desert,
        se_ev_desertwalk,
        se_ev_door,
        se_ev_door2,
        se_ev_door3,
        se_ev_down,
        se_ev_drop,
        se_ev_earthquake,
        se_ev_eat,
        se_ev_enemy_voice,
        se_ev_entrance,
        se_ev_fire1,
        se_ev_fire2,
        se_ev_fire3,
        se_ev_firestone,
        se_ev_fly,
        se_ev_gacha,
        se_ev_ghost,
        se_ev_glass,
        se_ev_horse,
        se_ev_info,
        se_ev_insect1,
        se_ev_insect2,
        se_ev_key,
        se_ev_largesword,
        se_ev_light,
        se_ev_magma1,
        se_ev_magma2,
        se_ev_memory_in,
        se_ev_memory_out,
        se_ev_mud,
        se_ev_noise,
        se_ev_punch,
        se_ev_ray,
        se_ev_referee,
        se_ev_release,
        se_ev_rock,
        se_ev_rose,
        se_ev_run1,
        se_ev_run2,
        se_ev_run3,
        se_ev_salute,
        se_ev_sandwind,
        se_ev_snail,
        se_ev_spew,
        se_ev_stage,
        se_ev_sting,
        se_ev_swordguard,
        se_ev_thunder,
        se_ev_walk,
        se_ev_war,
        se_ev_water1,
        se_ev_water2,
        se_ev_wilderness,
        se_ev_wind1,
        se_ev_wind2,
        se_ev_wing,
        se_ev_wither,
        se_loginpoem_clancorps,
        se_loginpoem_clanstart,
        se_loginpoem_gaikenbathi,
        se_loginpoem_hensouforne,
        se_loginpoem_jizanzaga,
        se_loginpoem_kinseimarch,
        se_loginpoem_konzankime,
        se_loginpoem_ryousuibarb,
        se_loginpoem_seishobala,
        se_loginpoem_shukusaipaymo,
        se_loginpoem_togetsuamy,
        vo_Ado_bazaar_01,
        vo_Ado_bazaar_02,
        vo_Ado_bazaar_03,
        vo_Ado_home_01,
        vo_Ado_home_02,
        vo_Ado_home_03,
        vo_Ado_home_04,
        vo_Ado_home_05,
        vo_Ado_home_06,
        vo_Ado_home_07,
        vo_Ado_home_08,
        vo_Ado_home_09,
        vo_Ado_home_10,
        vo_Ado_kakeai_01,
        vo_Ado_kakeai_02,
        vo_Ado_kakeai_03,
        vo_Ado_kakeai_04,
        vo_Ado_kakeai_05,
        vo_Ado_kakeai_06,
        vo_Ado_kakeai_07,
        vo_Ado_kakeai_08,
        vo_Ado_kakeai_09,
        vo_Ado_kakeai_10,
        vo_Ado_kakeai_11,
        vo_Ado_kakeai_12,
        vo_Ado_kakeai_13,
        vo_Ado_kakeai_14,
        vo_Ado_kakeai_15,
        vo_Ado_kakeai_16,
        vo_Ado_kakeai_17,
        vo_Ado_kakeai_18,
        vo_Ado_kakeai_19,
        vo_Ado_kakeai_20,
        vo_Ado_kakeai_21,
        vo_Ado_kakeai_22,
        vo_Ado_kakeai_23,
        vo_Ado_kakeai_24,
        vo_Ado_kakeai_25,
        vo_Ado_kakeai_26,
        vo_Ado_kakeai_27,
        vo_Ado_kakeai_28,
        vo_Ado_kakeai_29,
        vo_Ado_kakeai_30,
        vo_Ado_kakeai_31,
        vo_Ado_kakeai_32,
        vo_Ado_kakeai_33,
        vo_Ado_kakeai_34,
        vo_Ado_kakeai_35,
        vo_Ado_kakeai_36,
        vo_Ado_kakeai_37,
        vo_Ado_kakeai_38,
        vo_Ado_kakeai_39,
        vo_Ado_other_01,
        vo_Ado_other_02,
        vo_Ado_other_03,
        vo_Ado_other_04,
        vo_Ado_pv_01,
        vo_Ado_rankup_01,
        vo_Ado_rankup_02,
        vo_Ado_shop_01,
        vo_Ado_shop_02,
        vo_Ado_shop_03,
        vo_Amy_battle_01,
        vo_Amy_battle_02,
        vo_Amy_battle_03,
        vo_Amy_battle_04,
        vo_Amy_battle_05,
        vo_Amy_battle_06,
        vo_Amy_chara_01,
        vo_Amy_chara_02,
        vo_Amy_chara_03,
        vo_Amy_chara_04,
        vo_Amy_chara_05,
        vo_Amy_chara_06,
        vo_Amy_chara_07,
        vo_Amy_chara_08,
        vo_Amy_chara_09,
        vo_Amy_dl_01,
        vo_Amy_dl_02,
        vo_Amy_home_01,
        vo_Amy_home_02,
        vo_Amy_home_03,
        vo_Amy_home_04,
        vo_Amy_home_05,
        vo_Amy_home_06,
        vo_Amy_home_07,
        vo_Amy_home_08,
        vo_Amy_home_09,
        vo_Amy_home_10,
        vo_Amy_home_11,
        vo_Amy_home_12,
        vo_Amy_home_13,
        vo_Amy_home_14,
        vo_Amy_home_15,
        vo_Amy_home_16,
        vo_Amy_home_17,
        vo_Amy_home_18,
        vo_Amy_home_19,
        vo_Amy_home_20,
        vo_Amy_other_01,
        vo_Amy_other_02,
        vo_Amy_other_03,
        vo_Amy_other_04,
        vo_Amy_pv_01,
        vo_Amy_skill_01,
        vo_Amy_skill_02,
        vo_Amy_summon_01,
        vo_Asmo_battle_01,
        vo_Asmo_battle_02,
        vo_Asmo_battle_03,
        vo_Asmo_battle_04,
        vo_Asmo_battle_05,
        vo_Asmo_battle_06,
        vo_Asmo_chara_01,
        vo_Asmo_chara_02,
        vo_Asmo_chara_03,
        vo_Asmo_chara_04,
        vo_Asmo_chara_05,
        vo_Asmo_chara_06,
        vo_Asmo_chara_07,
        vo_Asmo_chara_08,
        vo_Asmo_chara_09,
        vo_Asmo_dl_01,
        vo_Asmo_dl_02,
        vo_Asmo_home_01,
        vo_Asmo_home_02,
        vo_Asmo_home_03,
        vo_Asmo_home_04,
        vo_Asmo_home_05,
        vo_Asmo_home_06,
        vo_Asmo_home_07,
        vo_Asmo_home_08,
        vo_Asmo_home_09,
        vo_Asmo_home_10,
        vo_Asmo_home_11,
        vo_Asmo_home_12,
        vo_Asmo_home_13,
        vo_Asmo_home_14,
        vo_Asmo_home_15,
        vo_Asmo_home_16,
        vo_Asmo_home_17,
        vo_Asmo_home_18,
        vo_Asmo_home_19,
        vo_Asmo_home_20,
        vo_Asmo_other_02,
        vo_Asmo_other_03,
        vo_Asmo_other_04,
        vo_Asmo_other_05,
        vo_Asmo_other_06,
        vo_Asmo_skill_01,
        vo_Asmo_skill_02,
        vo_Asmo_summon_01,
        vo_Asta_battle_01,
        vo_Asta_battle_02,
        vo_Asta_battle_03,
        vo_Asta_battle_04,
        vo_Asta_battle_05,
        vo_Asta_battle_06,
        vo_Asta_chara_01,
        vo_Asta_chara_02,
        vo_Asta_chara_03,
        vo_Asta_chara_04,
        vo_Asta_chara_05,
        vo_Asta_chara_06,
        vo_Asta_chara_07,
        vo_Asta_chara_08,
        vo_Asta_chara_09,
        vo_Asta_dl_01,
        vo_Asta_dl_02,
        vo_Asta_home_01,
        vo_Asta_home_02,
        vo_Asta_home_03,
        vo_Asta_home_04,
        vo_Asta_home_05,
        vo_Asta_home_06,
        vo_Asta_home_07,
        vo_Asta_home_08,
        vo_Asta_home_09,
        vo_Asta_home_10,
        vo_Asta_home_11,
        vo_Asta_home_12,
        vo_Asta_home_13,
        vo_Asta_home_14,
        vo_Asta_home_15,
        vo_Asta_home_16,
        vo_Asta_home_17,
        vo_Asta_home_18,
        vo_Asta_home_19,
        vo_Asta_home_20,
        vo_Asta_other_01,
        vo_Asta_other_02,
        vo_Asta_other_03,
        vo_Asta_other_04,
        vo_Asta_pv_01,
        vo_Asta_skill_01,
        vo_Asta_skill_02,
        vo_Asta_summon_01,
        vo_Asta_summon_02,
        vo_Aza_battle_01,
        vo_Aza_battle_02,
        vo_Aza_battle_03,
        vo_Aza_battle_04,
        vo_Aza_battle_05,
        vo_Aza_battle_06,
        vo_Aza_chara_01,
        vo_Aza_chara_02,
        vo_Aza_chara_03,
        vo_Aza_chara_04,
        vo_Aza_chara_05,
        vo_Aza_chara_06,
        vo_Aza_chara_07,
        vo_Aza_chara_08,
        vo_Aza_chara_09,
        vo_Aza_dl_01,
        vo_Aza_dl_02,
        vo_Aza_home_01,
        vo_Aza_home_02,
        vo_Aza_home_03,
        vo_Aza_home_04,
        vo_Aza_home_05,
        vo_Aza_home_06,
        vo_Aza_home_07,
        vo_Aza_home_08,
        vo_Aza_home_09,
        vo_Aza_home_10,
        vo_Aza_home_11,
        vo_Aza_home_12,
        vo_Aza_home_13,
        vo_Aza_home_14,
        vo_Aza_home_15,
        vo_Aza_home_16,
        vo_Aza_home_17,
        vo_Aza_home_18,
        vo_Aza_home_19,
        vo_Aza_home_20,
        vo_Aza_opeisho_01,
        vo_Aza_other_01,
        vo_Aza_other_02,
        vo_Aza_other_03,
        vo_Aza_other_04,
        vo_Aza_pv_01,
        vo_Aza_skill_01,
        vo_Aza_skill_02,
        vo_Aza_summon_01,
        vo_Aza_vs_01,
        vo_Aza_vs_02,
        vo_Aza_vs_03,
        vo_Aza_vs_04,
        vo_Aza_vs_05,
        vo_Aza_vs_06,
        vo_Aza_vs_07,
        vo_Bael_battle_01,
        vo_Bael_battle_02,
        vo_Bael_battle_03,
        vo_Bael_battle_04,
        vo_Bael_battle_05,
        vo_Bael_battle_06,
        vo_Bael_chara_01,
        vo_Bael_chara_02,
        vo_Bael_chara_03,
        vo_Bael_chara_04,
        vo_Bael_chara_05,
        vo_Bael_chara_06,
        vo_Bael_chara_07,
        vo_Bael_chara_08,
        vo_Bael_chara_09,
        vo_Bael_dl_01,
        vo_Bael_dl_02,
        vo_Bael_home_01,
        vo_Bael_home_02,
        vo_Bael_home_03,
        vo_Bael_home_04,
        vo_Bael_home_05,
        vo_Bael_home_06,
        vo_Bael_home_07,
        vo_Bael_home_08,
        vo_Bael_home_09,
        vo_Bael_home_10,
        vo_Bael_home_11,
        vo_Bael_home_12,
        vo_Bael_home_13,
        vo_Bael_home_14,
        vo_Bael_home_15,
        vo_Bael_home_16,
        vo_Bael_home_17,
        vo_Bael_home_18,
        vo_Bael_home_19,
        vo_Bael_home_20,
        vo_Bael_other_01,
        vo_Bael_other_02,
        vo_Bael_other_03,
        vo_Bael_other_04,
        vo_Bael_pv_01,
        vo_Bael_skill_01,
        vo_Bael_skill_02,
        vo_Bael_summon_01,
        vo_Bael_summon_02,
        vo_Bala_battle_01,
        vo_Bala_battle_02,
        vo_Bala_battle_02_edit01,
        vo_Bala_battle_03,
        vo_Bala_battle_04,
        vo_Bala_battle_05,
        vo_Bala_battle_06,
        vo_Bala_chara_01,
        vo_Bala_chara_02,
        vo_Bala_chara_03,
        vo_Bala_chara_04,
        vo_Bala_chara_05,
        vo_Bala_chara_06,
        vo_Bala_chara_07,
        vo_Bala_chara_08,
        vo_Bala_chara_09,
        vo_Bala_dl_01,
        vo_Bala_dl_02,
        vo_Bala_home_01,
        vo_Bala_home_02,
        vo_Bala_home_03,
        vo_Bala_home_04,
        vo_Bala_home_05,
        vo_Bala_home_06,
        vo_Bala_home_07,
        vo_Bala_home_08,
        vo_Bala_home_09,
        vo_Bala_home_10,
        vo_Bala_home_11,
        vo_Bala_home_12,
        vo_Bala_home_13,
        vo_Bala_home_14,
        vo_Bala_home_15,
        vo_Bala_home_16,
        vo_Bala_home_17,
        vo_Bala_home_18,
        vo_Bala_home_19,
        vo_Bala_home_20,
        vo_Bala_other_01,
        vo_Bala_other_02,
        vo_Bala_other_03,
        vo_Bala_other_04,
        vo_Bala_pv_01,
        vo_Bala_skill_01,
        vo_Bala_skill_02,
        vo_Bala_summon_01,
        vo_Bala_summon_02,
        vo_Barb_battle_01,
        vo_Barb_battle_02,
        vo_Barb_battle_03,
        vo_Barb_battle_04,
        vo_Barb_battle_05,
        vo_Barb_battle_06,
        vo_Barb_chara_01,
        vo_Barb_chara_02,
        vo_Barb_chara_03,
        vo_Barb_chara_04,
        vo_Barb_chara_05,
        vo_Barb_chara_06,
        vo_Barb_chara_07,
        vo_Barb_chara_08,
        vo_Barb_chara_09,
        vo_Barb_dl_01,
        vo_Barb_dl_02,
        vo_Barb_home_01,
        vo_Barb_home_02,
        vo_Barb_home_03,
        vo_Barb_home_04,
        vo_Barb_home_05,
        vo_Barb_home_06,
        vo_Barb_home_07,
        vo_Barb_home_08,
        vo_Barb_home_09,
        vo_Barb_home_10,
        vo_Barb_home_11,
        vo_Barb_home_12,
        vo_Barb_home_13,
        vo_Barb_home_14,
        vo_Barb_home_15,
        vo_Barb_home_16,
        vo_Barb_home_17,
        vo_Barb_home_18,
        vo_Barb_home_19,
        vo_Barb_home_20,
        vo_Barb_other_01,
        vo_Barb_other_02,
        vo_Barb_other_03,
        vo_Barb_other_04,
        vo_Barb_pv_01,
        vo_Barb_skill_01,
        vo_Barb_skill_02,
        vo_Barb_summon_01,
        vo_Bathi_battle_01,
        vo_Bathi_battle_02,
        vo_Bathi_battle_03,
        vo_Bathi_battle_04,
        vo_Bathi_battle_05,
        vo_Bathi_battle_06,
        vo_Bathi_chara_01,
        vo_Bathi_chara_02,
        vo_Bathi_chara_03,
        vo_Bathi_chara_04,
        vo_Bathi_chara_05,
        vo_Bathi_chara_06,
        vo_Bathi_chara_07,
        vo_Bathi_chara_08,
        vo_Bathi_chara_09,
        vo_Bathi_dl_01,
        vo_Bathi_dl_02,
        vo_Bathi_home_01,
        vo_Bathi_home_02,
        vo_Bathi_home_03,
        vo_Bathi_home_04,
        vo_Bathi_home_05,
        vo_Bathi_home_06,
        vo_Bathi_home_07,
        vo_Bathi_home_08,
        vo_Bathi_home_09,
        vo_Bathi_home_10,
        vo_Bathi_home_11,
        vo_Bathi_home_12,
        vo_Bathi_home_13,
        vo_Bathi_home_14,
        vo_Bathi_home_15,
        vo_Bathi_home_16,
        vo_Bathi_home_17,
        vo_Bathi_home_18,
        vo_Bathi_home_19,
        vo_Bathi_home_20,
        vo_Bathi_other_01,
        vo_Bathi_other_02,
        vo_Bathi_other_03,
        vo_Bathi_other_04,
        vo_Bathi_pv_01,
        vo_Bathi_skill_01,
        vo_Bathi_skill_02,
        vo_Bathi_summon_01,
        vo_Beel_battle_01,
        vo_Beel_battle_02,
        vo_Beel_battle_03,
        vo_Beel_battle_04,
        vo_Beel_battle_05,
        vo_Beel_battle_06,
        vo_Beel_chara_01,
        vo_Beel_chara_02,
        vo_Beel_chara_03,
        vo_Beel_chara_04,
        vo_Beel_chara_05,
        vo_Beel_chara_06,
        vo_Beel_chara_07,
        vo_Beel_chara_08,
        vo_Beel_chara_09,
        vo_Beel_dl_01,
        vo_Beel_dl_02,
        vo_Beel_home_01,
        vo_Beel_home_02,
        vo_Beel_home_03,
        vo_Beel_home_04,
        vo_Beel_home_05,
        vo_Beel_home_06,
        vo_Beel_home_07,
        vo_Beel_home_08,
        vo_Beel_home_09,
        vo_Beel_home_10,
        vo_Beel_home_11,
        vo_Beel_home_12,
        vo_Beel_home_13,
        vo_Beel_home_14,
        vo_Beel_home_15,
        vo_Beel_home_16,
        vo_Beel_home_17,
        vo_Beel_home_18,
        vo_Beel_home_19,
        vo_Beel_home_20,
        vo_Beel_opeisho_01,
        vo_Beel_other_01,
        vo_Beel_other_02,
        vo_Beel_other_03,
        vo_Beel_other_04,
        vo_Beel_pv_01,
        vo_Beel_skill_01,
        vo_Beel_skill_02,
        vo_Beel_summon_01,
        vo_Beel_vs_01,
        vo_Beel_vs_02,
        vo_Beel_vs_03,
        vo_Beel_vs_04,
        vo_Beel_vs_05,
        vo_Beel_vs_06,
        vo_Beel_vs_07,
        vo_Belia_battle_01,
        vo_Belia_battle_02,
        vo_Belia_battle_03,
        vo_Belia_battle_04,
        vo_Belia_battle_05,
        vo_Belia_battle_06,
        vo_Belia_chara_01,
        vo_Belia_chara_02,
        vo_Belia_chara_03,
        vo_Belia_chara_04,
        vo_Belia_chara_05,
        vo_Belia_chara_06,
        vo_Belia_chara_07,
        vo_Belia_chara_08,
        vo_Belia_chara_09,
        vo_Belia_dl_01,
        vo_Belia_dl_02,
        vo_Belia_home_01,
        vo_Belia_home_02,
        vo_Belia_home_03,
        vo_Belia_home_04,
        vo_Belia_home_05,
        vo_Belia_home_06,
        vo_Belia_home_07,
        vo_Belia_home_08,
        vo_Belia_home_09,
        vo_Belia_home_10,
        vo_Belia_home_11,
        vo_Belia_home_12,
        vo_Belia_home_13,
        vo_Belia_home_14,
        vo_Belia_home_15,
        vo_Belia_home_16,
        vo_Belia_home_17,
        vo_Belia_home_18,
        vo_Belia_home_19,
        vo_Belia_home_20,
        vo_Belia_other_01,
        vo_Belia_other_02,
        vo_Belia_other_03,
        vo_Belia_other_04,
        vo_Belia_pv_01,
        vo_Belia_skill_01,
        vo_Belia_skill_02,
        vo_Belia_summon_01,
        vo_Belia_summon_02,
        vo_Botis_battle_01,
        vo_Botis_battle_02,
        vo_Botis_battle_03,
        vo_Botis_battle_04,
        vo_Botis_battle_05,
        vo_Botis_battle_06,
        vo_Botis_chara_01,
        vo_Botis_chara_02,
        vo_Botis_chara_03,
        vo_Botis_chara_04,
        vo_Botis_chara_05,
        vo_Botis_chara_06,
        vo_Botis_chara_07,
        vo_Botis_chara_08,
        vo_Botis_chara_09,
        vo_Botis_chara_10,
        vo_Botis_dl_01,
        vo_Botis_dl_02,
        vo_Botis_home_01,
        vo_Botis_home_02,
        vo_Botis_home_03,
        vo_Botis_home_04,
        vo_Botis_home_05,
        vo_Botis_home_06,
        vo_Botis_home_07,
        vo_Botis_home_08,
        vo_Botis_home_09,
        vo_Botis_home_10,
        vo_Botis_home_11,
        vo_Botis_home_12,
        vo_Botis_home_13,
        vo_Botis_home_14,
        vo_Botis_home_15,
        vo_Botis_home_16,
        vo_Botis_home_17,
        vo_Botis_home_18,
        vo_Botis_home_19,
        vo_Botis_home_20,
        vo_Botis_other_01,
        vo_Botis_other_02,
        vo_Botis_other_03,
        vo_Botis_other_04,
        vo_Botis_pv_01,
        vo_Botis_skill_01,
        vo_Botis_skill_02,
        vo_Botis_summon_01,
        vo_Caym_battle_01,
        vo_Caym_battle_02,
        vo_Caym_battle_03,
        vo_Caym_battle_04,
        vo_Caym_battle_05,
        vo_Caym_battle_06,
        vo_Caym_chara_01,
        vo_Caym_chara_02,
        vo_Caym_chara_03,
        vo_Caym_chara_04,
        vo_Caym_chara_05,
        vo_Caym_chara_06,
        vo_Caym_chara_07,
        vo_Caym_chara_08,
        vo_Caym_chara_09,
        vo_Caym_dl_01,
        vo_Caym_dl_02,
        vo_Caym_home_01,
        vo_Caym_home_02,
        vo_Caym_home_03,
        vo_Caym_home_04,
        vo_Caym_home_05,
        vo_Caym_home_06,
        vo_Caym_home_07,
        vo_Caym_home_08,
        vo_Caym_home_09,
        vo_Caym_home_10,
        vo_Caym_home_11,
        vo_Caym_home_12,
        vo_Caym_home_13,
        vo_Caym_home_14,
        vo_Caym_home_15,
        vo_Caym_home_16,
        vo_Caym_home_17,
        vo_Caym_home_18,
        vo_Caym_home_19,
        vo_Caym_home_20,
        vo_Caym_other_02,
        vo_Caym_other_03,
        vo_Caym_other_04,
        vo_Caym_other_05,
        vo_Caym_other_06,
        vo_Caym_skill_01,
        vo_Caym_skill_02,
        vo_Caym_summon_01,
        vo_El_bazaar_01,
        vo_El_bazaar_02,
        vo_El_bazaar_03,
        vo_El_dl_01,
        vo_El_dl_02,
        vo_El_dl_03,
        vo_El_home_01,
        vo_El_home_02,
        vo_El_home_03,
        vo_El_home_04,
        vo_El_home_05,
        vo_El_home_06,
        vo_El_home_07,
        vo_El_home_08,
        vo_El_home_09,
        vo_El_home_10,
        vo_El_home_11,
        vo_El_home_12,
        vo_El_home_13,
        vo_El_home_14,
        vo_El_home_15,
        vo_El_home_16,
        vo_El_home_17,
        vo_El_home_18,
        vo_El_kakeai_01,
        vo_El_kakeai_02,
        vo_El_kakeai_03,
        vo_El_kakeai_04,
        vo_El_kakeai_05,
        vo_El_kakeai_06,
        vo_El_kakeai_07,
        vo_El_kakeai_08,
        vo_El_kakeai_09,
        vo_El_kakeai_10,
        vo_El_kakeai_11,
        vo_El_kakeai_12,
        vo_El_kakeai_13,
        vo_El_kakeai_14,
        vo_El_kakeai_15,
        vo_El_kakeai_16,
        vo_El_kakeai_17,
        vo_El_kakeai_18,
        vo_El_kakeai_19,
        vo_El_kakeai_20,
        vo_El_kakeai_21,
        vo_El_kakeai_22,
        vo_El_kakeai_23,
        vo_El_kakeai_24,
        vo_El_kakeai_25,
        vo_El_kakeai_26,
        vo_El_kakeai_27,
        vo_El_kakeai_28,
        vo_El_kakeai_29,
        vo_El_kakeai_30,
        vo_El_kakeai_31,
        vo_El_kakeai_32,
        vo_El_kakeai_33,
        vo_El_kakeai_34,
        vo_El_kakeai_35,
        vo_El_kakeai_36,
        vo_El_kakeai_37,
        vo_El_kakeai_38,
        vo_El_kakeai_39,
        vo_El_kakeai_40,
        vo_El_kakeai_41,
        vo_El_kakeai_42,
        vo_El_kakeai_43,
        vo_El_login_01,
        vo_El_login_02,
        vo_El_other_01,
        vo_El_other_02,
        vo_El_other_03,
        vo_El_other_04,
        vo_El_pv_01,
        vo_El_pv_01_13sec,
        vo_El_pv_02,
        vo_El_pv_03,
        vo_El_pv_04,
        vo_El_rankup_01,
        vo_El_rankup_02,
        vo_El_raresummon_01,
        vo_El_raresummon_02,
        vo_El_result_01,
        vo_El_result_02,
        vo_El_shop_01,
        vo_El_shop_02,
        vo_El_shop_03,
        vo_El_summon_01,
        vo_El_summon_02,
        vo_El_tutorial_01,
        vo_El_tutorial_02,
        vo_El_tutorial_03,
        vo_El_tutorial_04,
        vo_El_tutorial_05,
        vo_El_tutorial_06,
        vo_El_tutorial_07,
        vo_El_tutorial_08,
        vo_Forne_battle_01,
        vo_Forne_battle_02,
        vo_Forne_battle_03,
        vo_Forne_battle_04,
        vo_Forne_battle_05,
        vo_Forne_battle_06,
        vo_Forne_chara_01,
        vo_Forne_chara_02,
        vo_Forne_chara_03,
        vo_Forne_chara_04,
        vo_Forne_chara_05,
        vo_Forne_chara_06,
        vo_Forne_chara_07,
        vo_Forne_chara_08,
        vo_Forne_chara_09,
        vo_Forne_dl_01,
        vo_Forne_dl_02,
        vo_Forne_home_01,
        vo_Forne_home_02,
        vo_Forne_home_03,
        vo_Forne_home_04,
        vo_Forne_home_05,
        vo_Forne_home_06,
        vo_Forne_home_07,
        vo_Forne_home_08,
        vo_Forne_home_09,
        vo_Forne_home_10,
        vo_Forne_home_11,
        vo_Forne_home_12,
        vo_Forne_home_13,
        vo_Forne_home_14,
        vo_Forne_home_15,
        vo_Forne_home_16,
        vo_Forne_home_17,
        vo_Forne_home_18,
        vo_Forne_home_19,
        vo_Forne_home_20,
        vo_Forne_other_01,
        vo_Forne_other_02,
        vo_Forne_other_03,
        vo_Forne_other_04,
        vo_Forne_pv_01,
        vo_Forne_skill_01,
        vo_Forne_skill_02,
        vo_Forne_summon_01,
        vo_Furf_battle_01,
        vo_Furf_battle_02,
        vo_Furf_battle_03,
        vo_Furf_battle_04,
        vo_Furf_battle_05,
        vo_Furf_battle_06,
        vo_Furf_chara_01,
        vo_Furf_chara_02,
        vo_Furf_chara_03,
        vo_Furf_chara_04,
        vo_Furf_chara_05,
        vo_Furf_chara_06,
        vo_Furf_chara_07,
        vo_Furf_chara_08,
        vo_Furf_chara_09,
        vo_Furf_dl_01,
        vo_Furf_dl_02,
        vo_Furf_home_01,
        vo_Furf_home_02,
        vo_Furf_home_03,
        vo_Furf_home_04,
        vo_Furf_home_05,
        vo_Furf_home_06,
        vo_Furf_home_07,
        vo_Furf_home_08,
        vo_Furf_home_09,
        vo_Furf_home_10,
        vo_Furf_home_11,
        vo_Furf_home_12,
        vo_Furf_home_13,
        vo_Furf_home_14,
        vo_Furf_home_15,
        vo_Furf_home_16,
        vo_Furf_home_17,
        vo_Furf_home_18,
        vo_Furf_home_19,
        vo_Furf_home_20,
        vo_Furf_other_01,
        vo_Furf_other_02,
        vo_Furf_other_03,
        vo_Furf_other_04,
        vo_Furf_pv_01,
        vo_Furf_skill_01,
        vo_Furf_skill_02,
        vo_Furf_summon_01,
        vo_Furf_summon_02,
        vo_Glas_battle_01,
        vo_Glas_battle_02,
        vo_Glas_battle_03,
        vo_Glas_battle_04,
        vo_Glas_battle_05,
        vo_Glas_battle_06,
        vo_Glas_chara_01,
        vo_Glas_chara_02,
        vo_Glas_chara_03,
        vo_Glas_chara_04,
        vo_Glas_chara_05,
        vo_Glas_chara_06,
        vo_Glas_chara_07,
        vo_Glas_chara_08,
        vo_Glas_chara_09,
        vo_Glas_dl_01,
        vo_Glas_dl_02,
        vo_Glas_dl_02_2,
        vo_Glas_home_01,
        vo_Glas_home_02,
        vo_Glas_home_03,
        vo_Glas_home_04,
        vo_Glas_home_05,
        vo_Glas_home_06,
        vo_Glas_home_07,
        vo_Glas_home_08,
        vo_Glas_home_09,
        vo_Glas_home_10,
        vo_Glas_home_11,
        vo_Glas_home_12,
        vo_Glas_home_13,
        vo_Glas_home_14,
        vo_Glas_home_15,
        vo_Glas_home_16,
        vo_Glas_home_17,
        vo_Glas_home_18,
        vo_Glas_home_19,
        vo_Glas_home_20,
        vo_Glas_other_02,
        vo_Glas_other_03,
        vo_Glas_other_04,
        vo_Glas_other_05,
        vo_Glas_other_06,
        vo_Glas_skill_01,
        vo_Glas_skill_02,
        vo_Glas_summon_01,
        vo_Grem_battle_01,
        vo_Grem_battle_02,
        vo_Grem_battle_03,
        vo_Grem_battle_04,
        vo_Grem_battle_05,
        vo_Grem_battle_06,
        vo_Grem_chara_01,
        vo_Grem_chara_02,
        vo_Grem_chara_03,
        vo_Grem_chara_04,
        vo_Grem_chara_05,
        vo_Grem_chara_06,
        vo_Grem_chara_07,
        vo_Grem_chara_08,
        vo_Grem_chara_09,
        vo_Grem_dl_01,
        vo_Grem_dl_02,
        vo_Grem_home_01,
        vo_Grem_home_02,
        vo_Grem_home_03,
        vo_Grem_home_04,
        vo_Grem_home_05,
        vo_Grem_home_06,
        vo_Grem_home_07,
        vo_Grem_home_08,
        vo_Grem_home_09,
        vo_Grem_home_10,
        vo_Grem_home_11,
        vo_Grem_home_12,
        vo_Grem_home_13,
        vo_Grem_home_14,
        vo_Grem_home_15,
        vo_Grem_home_16,
        vo_Grem_home_17,
        vo_Grem_home_18,
        vo_Grem_home_19,
        vo_Grem_home_20,
        vo_Grem_other_01,
        vo_Grem_other_02,
        vo_Grem_other_03,
        vo_Grem_other_04,
        vo_Grem_pv_01,
        vo_Grem_skill_01,
        vo_Grem_skill_02,
        vo_Grem_summon_01,
        vo_Grem_summon_02,
        vo_Kime_battle_01,
        vo_Kime_battle_02,
        vo_Kime_battle_03,
        vo_Kime_battle_04,
        vo_Kime_battle_05,
        vo_Kime_battle_06,
        vo_Kime_chara_01,
        vo_Kime_chara_02,
        vo_Kime_chara_03,
        vo_Kime_chara_04,
        vo_Kime_chara_05,
        vo_Kime_chara_06,
        vo_Kime_chara_07,
        vo_Kime_chara_08,
        vo_Kime_chara_09,
        vo_Kime_dl_01,
        vo_Kime_dl_02,
        vo_Kime_home_01,
        vo_Kime_home_02,
        vo_Kime_home_03,
        vo_Kime_home_04,
        vo_Kime_home_05,
        vo_Kime_home_06,
        vo_Kime_home_07,
        vo_Kime_home_08,
        vo_Kime_home_09,
        vo_Kime_home_10,
        vo_Kime_home_11,
        vo_Kime_home_12,
        vo_Kime_home_13,
        vo_Kime_home_14,
        vo_Kime_home_15,
        vo_Kime_home_16,
        vo_Kime_home_17,
        vo_Kime_home_18,
        vo_Kime_home_19,
        vo_Kime_home_20,
        vo_Kime_other_02,
        vo_Kime_other_03,
        vo_Kime_other_04,
        vo_Kime_other_05,
        vo_Kime_other_06,
        vo_Kime_skill_01,
        vo_Kime_skill_02,
        vo_Kime_summon_01,
        vo_March_battle_01,
        vo_March_battle_02,
        vo_March_battle_03,
        vo_March_battle_04,
        vo_March_battle_05,
        vo_March_battle_06,
        vo_March_chara_01,
        vo_March_chara_02,
        vo_March_chara_03,
        vo_March_chara_04,
        vo_March_chara_05,
        vo_March_chara_06,
        vo_March_chara_07,
        vo_March_chara_08,
        vo_March_chara_09,
        vo_March_dl_01,
        vo_March_dl_02,
        vo_March_home_01,
        vo_March_home_02,
        vo_March_home_03,
        vo_March_home_04,
        vo_March_home_05,
        vo_March_home_06,
        vo_March_home_07,
        vo_March_home_08,
        vo_March_home_09,
        vo_March_home_10,
        vo_March_home_11,
        vo_March_home_12,
        vo_March_home_13,
        vo_March_home_14,
        vo_March_home_15,
        vo_March_home_16,
        vo_March_home_17,
        vo_March_home_18,
        vo_March_home_19,
        vo_March_home_20,
        vo_March_other_02,
        vo_March_other_03,
        vo_March_other_04,
        vo_March_other_05,
        vo_March_other_06,
        vo_March_skill_01,
        vo_March_skill_02,
        vo_March_summon_01,
        vo_Paymo_battle_01,
        vo_Paymo_battle_02,
        vo_Paymo_battle_03,
        vo_Paymo_battle_04,
        vo_Paymo_battle_05,
        vo_Paymo_battle_06,
        vo_Paymo_chara_01,
        vo_Paymo_chara_02,
        vo_Paymo_chara_03,
        vo_Paymo_chara_04,
        vo_Paymo_chara_05,
        vo_Paymo_chara_06,
        vo_Paymo_chara_07,
        vo_Paymo_chara_08,
        vo_Paymo_chara_09,
        vo_Paymo_dl_01,
        vo_Paymo_dl_02,
        vo_Paymo_home_01,
        vo_Paymo_home_02,
        vo_Paymo_home_03,
        vo_Paymo_home_04,
        vo_Paymo_home_05,
        vo_Paymo_home_06,
        vo_Paymo_home_07,
        vo_Paymo_home_08,
        vo_Paymo_home_09,
        vo_Paymo_home_10,
        vo_Paymo_home_11,
        vo_Paymo_home_12,
        vo_Paymo_home_13,
        vo_Paymo_home_14,
        vo_Paymo_home_15,
        vo_Paymo_home_16,
        vo_Paymo_home_17,
        vo_Paymo_home_18,
        vo_Paymo_home_19,
        vo_Paymo_home_20,
        vo_Paymo_home_21,
        vo_Paymo_other_02,
        vo_Paymo_other_03,
        vo_Paymo_other_04,
        vo_Paymo_other_05,
        vo_Paymo_other_06,
        vo_Paymo_skill_01,
        vo_Paymo_skill_02,
        vo_Paymo_summon_01,
        vo_Sama_battle_01,
        vo_Sama_battle_02,
        vo_Sama_battle_03,
        vo_Sama_battle_04,
        vo_Sama_battle_05,
        vo_Sama_battle_06,
        vo_Sama_chara_01,
        vo_Sama_chara_02,
        vo_Sama_chara_03,
        vo_Sama_chara_04,
        vo_Sama_chara_05,
        vo_Sama_chara_06,
        vo_Sama_chara_07,
        vo_Sama_chara_08,
        vo_Sama_chara_09,
        vo_Sama_dl_01,
        vo_Sama_dl_02,
        vo_Sama_home_01,
        vo_Sama_home_02,
        vo_Sama_home_03,
        vo_Sama_home_04,
        vo_Sama_home_05,
        vo_Sama_home_06,
        vo_Sama_home_07,
        vo_Sama_home_08,
        vo_Sama_home_09,
        vo_Sama_home_10,
        vo_Sama_home_11,
        vo_Sama_home_12,
        vo_Sama_home_13,
        vo_Sama_home_14,
        vo_Sama_home_15,
        vo_Sama_home_16,
        vo_Sama_home_17,
        vo_Sama_home_18,
        vo_Sama_home_19,
        vo_Sama_home_20,
        vo_Sama_opeisho_01,
        vo_Sama_other_01,
        vo_Sama_other_02,
        vo_Sama_other_03,
        vo_Sama_other_04,
        vo_Sama_pv_01,
        vo_Sama_skill_01,
        vo_Sama_skill_02,
        vo_Sama_summon_01,
        vo_Sama_vs_01,
        vo_Sama_vs_02,
        vo_Sama_vs_03,
        vo_Sama_vs_04,
        vo_Sama_vs_05,
        vo_Sama_vs_06,
        vo_Sama_vs_07,
        vo_Sata_battle_01,
        vo_Sata_battle_02,
        vo_Sata_battle_03,
        vo_Sata_battle_04,
        vo_Sata_battle_05,
        vo_Sata_battle_06,
        vo_Sata_chara_01,
        vo_Sata_chara_02,
        vo_Sata_chara_03,
        vo_Sata_chara_04,
        vo_Sata_chara_05,
        vo_Sata_chara_06,
        vo_Sata_chara_07,
        vo_Sata_chara_08,
        vo_Sata_chara_09,
        vo_Sata_dl_01,
        vo_Sata_dl_02,
        vo_Sata_home_01,
        vo_Sata_home_02,
        vo_Sata_home_03,
        vo_Sata_home_04,
        vo_Sata_home_05,
        vo_Sata_home_06,
        vo_Sata_home_07,
        vo_Sata_home_08,
        vo_Sata_home_09,
        vo_Sata_home_10,
        vo_Sata_home_11,
        vo_Sata_home_12,
        vo_Sata_home_13,
        vo_Sata_home_14,
        vo_Sata_home_15,
        vo_Sata_home_16,
        vo_Sata_home_17,
        vo_Sata_home_18,
        vo_Sata_home_19,
        vo_Sata_home_20,
        vo_Sata_opeisho_01,
        vo_Sata_other_01,
        vo_Sata_other_02,
        vo_Sata_other_03,
        vo_Sata_other_04,
        vo_Sata_pv_01,
        vo_Sata_skill_01,
        vo_Sata_skill_02,
        vo_Sata_summon_01,
        vo_Sata_vs_01,
        vo_Sata_vs_02,
        vo_Sata_vs_03,
        vo_Sata_vs_04,
        vo_Sata_vs_05,
        vo_Sata_vs_06,
        vo_Sata_vs_07,
        vo_Vassa_battle_01,
        vo_Vassa_battle_02,
        vo_Vassa_battle_03,
        vo_Vassa_battle_04,
        vo_Vassa_battle_05,
        vo_Vassa_battle_06,
        vo_Vassa_battle_07,
        vo_Vassa_chara_01,
        vo_Vassa_chara_02,
        vo_Vassa_chara_03,
        vo_Vassa_chara_04,
        vo_Vassa_chara_05,
        vo_Vassa_chara_06,
        vo_Vassa_chara_07,
        vo_Vassa_chara_08,
        vo_Vassa_chara_09,
        vo_Vassa_dl_01,
        vo_Vassa_dl_02,
        vo_Vassa_home_01,
        vo_Vassa_home_02,
        vo_Vassa_home_03,
        vo_Vassa_home_04,
        vo_Vassa_home_05,
        vo_Vassa_home_06,
        vo_Vassa_home_07,
        vo_Vassa_home_08,
        vo_Vassa_home_09,
        vo_Vassa_home_10,
        vo_Vassa_home_11,
        vo_Vassa_home_12,
        vo_Vassa_home_13,
        vo_Vassa_home_14,
        vo_Vassa_home_15,
        vo_Vassa_home_16,
        vo_Vassa_home_17,
        vo_Vassa_home_18,
        vo_Vassa_home_19,
        vo_Vassa_home_20,
        vo_Vassa_other_02,
        vo_Vassa_other_03,
        vo_Vassa_other_04,
        vo_Vassa_other_05,
        vo_Vassa_other_06,
        vo_Vassa_skill_01,
        vo_Vassa_skill_02,
        vo_Vassa_skill_03,
        vo_Vassa_summon_01,
        vo_Zaga_battle_01,
        vo_Zaga_battle_02,
        vo_Zaga_battle_03,
        vo_Zaga_battle_04,
        vo_Zaga_battle_05,
        vo_Zaga_battle_06,
        vo_Zaga_chara_01,
        vo_Zaga_chara_02,
        vo_Zaga_chara_03,
        vo_Zaga_chara_04,
        vo_Zaga_chara_05,
        vo_Zaga_chara_06,
        vo_Zaga_chara_07,
        vo_Zaga_chara_08,
        vo_Zaga_chara_09,
        vo_Zaga_dl_01,
        vo_Zaga_dl_02,
        vo_Zaga_home_01,
        vo_Zaga_home_02,
        vo_Zaga_home_03,
        vo_Zaga_home_04,
        vo_Zaga_home_05,
        vo_Zaga_home_06,
        vo_Zaga_home_07,
        vo_Zaga_home_08,
        vo_Zaga_home_09,
        vo_Zaga_home_10,
        vo_Zaga_home_11,
        vo_Zaga_home_12,
        vo_Zaga_home_13,
        vo_Zaga_home_14,
        vo_Zaga_home_15,
        vo_Zaga_home_16,
        vo_Zaga_home_17,
        vo_Zaga_home_18,
        vo_Zaga_home_19,
        vo_Zaga_home_20,
        vo_Zaga_other_01,
        vo_Zaga_other_02,
        vo_Zaga_other_03,
        vo_Zaga_other_04,
        vo_Zaga_pv_01,
        vo_Zaga_skill_01,
        vo_Zaga_skill_02,
        vo_Zaga_summon_01,
        vo_op_01,
        vo_op_02,
        vo_op_03,
        vo_op_04,
        vo_op_05,
        vo_op_06,
        vo_op_07,
        vo_op_08,
        vo_op_09,
        vo_op_10,
        vo_op_11,
        vo_op_12,
        vo_op_13,
        vo_op_14,
        vo_op_15,
        vo_op_16,
        vo_op_17,
        vo_op_18,
        vo_op_19,
        vo_op_20,
        vo_op_21,
        vo_op_22,
        vo_op_23,
        vo_op_24,
        vo_op_25,
        vo_op_26,
        vo_op_27,
        vo_op_28,
        vo_op_29,
        vo_op_30,
        vo_op_31,
        vo_op_32,
        vo_op_33,
        vo_op_34,
        vo_op_35,
        vo_op_36,
        vo_op_37,
        vo_op_38,
        vo_op_39,
        vo_op_40,
        vo_op_41,
        vo_op_42,
        vo_op_43,
        vo_op_44,
        vo_op_45,
        vo_op_46,
        vo_op_47,
        vo_op_48,
        vo_op_49,
        vo_op_50,
        vo_op_51,
        vo_op_52,
        vo_op_53,
        vo_op_54,
        vo_op_55,
        vo_op_56,
        vo_op_57,
        vo_op_58,
        vo_op_59,
        vo_op_60,
        vo_op_61,
        vo_op_62,
        vo_op_63,
        vo_op_64,
        vo_op_65,
        vo_op_66,
        vo_op_67,
        vo_op_68,
        vo_op_69,
        vo_op_70,
        vo_op_71,
        vo_op_72,
        vo_op_73,
        vo_op_74,
        vo_op_75,
        vo_op_76,
        vo_op_77,
        vo_op_78,
        vo_op_79,
        vo_op_80,
        vo_op_81,

    };
}

/// <summary>
/// Scene name constants, each equal to its own name, used wherever a scene is loaded or identified
/// by string, such as SceneName.AssetBundleDownload passed to SceneLoader.LoadSceneAsync. The names
/// array lists every constant in declaration order, so a new scene constant must also be added
/// there.
/// </summary>
public class SceneName
{
	public const string Initialize = "Initialize";
	public const string PlayerCreate = "PlayerCreate";
	public const string SoundTest = "SoundTest";

	public const string AssetBundleDownload = "AssetBundleDownload";
	public const string AssetBundleCheck = "AssetBundleCheck";
	public const string SoloBattle = "SoloBattle";
	public const string RaidBattle = "RaidBattle";
	public const string ShopMenu = "ShopMenu";
	public const string PowerShop = "PowerShop";
	public const string PowerConfirm = "PowerConfirm";
	public const string AssetBundleFirstDownload = "AssetBundleFirstDownload";
	public const string Garden = "Garden";
	public const string Dummy = "Dummy";
	public const string Tower = "Tower";
	public const string TapStart = "TapStart";
	public const string World = "World";
	public const string WorldStory = "WorldStory";
	public const string Unit = "Unit";
	public const string Shop = "Shop";
	public const string MageWars = "MageWars";
	public const string Gacha = "Gacha";
	public const string GachaResult = "GachaResult";
	public const string Home = "Home";
	public const string AchieveBook = "AchieveBook";
	public const string LoginBonus = "LoginBonus";
	public const string Clan = "Clan";
	public const string Valentine = "Valentine";

	public static readonly string[] names = {
		Initialize,
		PlayerCreate,
		SoundTest,
		AssetBundleDownload,
		AssetBundleCheck,
		SoloBattle,
		RaidBattle,
		ShopMenu,
		PowerShop,
		PowerConfirm,
		AssetBundleFirstDownload,
		Garden,
		Dummy,
		Tower,
		TapStart,
		World,
		WorldStory,
		Unit,
		Shop,
		MageWars,
		Gacha,
		GachaResult,
		Home,
		AchieveBook,
		LoginBonus,
		Clan,
		Valentine,
	};
}

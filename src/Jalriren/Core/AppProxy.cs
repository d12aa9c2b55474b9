/*
 * Gives the app one shared access point to its per-feature proxy objects, each created by a field
 * initializer when the singleton is first built. Dispose drops the instance, so the next Instance
 * access builds a complete new set of proxies. The realtime battle proxy is the exception: the
 * Faye proxy of this same instance makes it on first use, and it is then cached.
 */
using UnityEngine;
using LitJson;
using Jalriren.Proxy;
using Jalriren.SceneController;
using Jalriren.Extensions;
using Jalriren.VO;
using Jalriren.Util;

namespace Jalriren.Core{

  public class AppProxy {
    static AppProxy _instance;

    /// <summary>
    /// Creates the instance lazily and stores it, so every access returns the same object until
    /// Dispose.
    /// </summary>
    public static AppProxy Instance {
      get {
        var proxy = _instance ?? new AppProxy();
        _instance = proxy;
        return proxy;
      }
    }

    /// <summary>
    /// Only the static reference is cleared; anyone still holding the old proxies keeps using them
    /// while new callers get fresh ones.
    /// </summary>
    public static void Dispose() {
      _instance = null;
    }

    public GameProxy gameProxy = new GameProxy();
    public UserProxy userProxy = new UserProxy();
    public BattleProxy battleProxy = new BattleProxy();
    public FayeProxy fayeProxy = new FayeProxy();
    public MatchingProxy matchingProxy = new MatchingProxy();
    public UnitProxy unitProxy = new UnitProxy();
    public ActiveAbilityProxy activeAbilityProxy = new ActiveAbilityProxy();
    public PlayerProxy playerProxy = new PlayerProxy();
    public EnhancementProxy enhancementProxy = new EnhancementProxy();
    public InventoryProxy inventoryProxy = new InventoryProxy();
    public DebugProxy debugProxy = new DebugProxy();
    public EvoloveProxy evolveProxy = new EvoloveProxy();
    public AchievementProxy achievementProxy = new AchievementProxy();
    public ShopProxy shopProxy = new ShopProxy();
    public BazaarProxy bazaarProxy = new BazaarProxy();
    public WeaponProxy weaponProxy = new WeaponProxy();
    public GuardianProxy guardianProxy = new GuardianProxy();
    public StoryProxy storyProxy = new StoryProxy();
    public GachaProxy gachaProxy = new GachaProxy();
    public PresentBoxProxy presentBoxProxy = new PresentBoxProxy();
    public PaymentShopProxy paymentShopProxy = new PaymentShopProxy();
    public GroupChatProxy groupChatProxy = new GroupChatProxy();
    public GardenProxy gardenProxy = new GardenProxy();
    public MessageProxy messageProxy = new MessageProxy();
    public PartyProxy partyProxy = new PartyProxy();
    public TowerProxy towerProxy = new TowerProxy();
    public TutorialProxy tutorialProxy = new TutorialProxy();
    public RankingProxy rankingProxy = new RankingProxy();
    public EventProxy eventProxy = new EventProxy();
    public GuildProxy guildProxy = new GuildProxy();
    public SpeedRunProxy speedRunProxy = new SpeedRunProxy();
    public AvatarProxy avatarProxy = new AvatarProxy();
    public BingoProxy bingoProxy = new BingoProxy();
    public HuntingProxy huntingProxy = new HuntingProxy();
    public BlockProxy blockProxy = new BlockProxy();
    public QuestProxy questProxy = new QuestProxy();
    public AreaProxy areaProxy = new AreaProxy();
    public MageWarsProxy mageWarsProxy = new MageWarsProxy();
    public BountyProxy bountyProxy = new BountyProxy();
    public ClanProxy clanProxy = new ClanProxy();
    public TitleProxy titleProxy = new TitleProxy();
    public VoteProxy voteProxy = new VoteProxy();

    /// <summary>
    /// Stays null until realtimeBattleProxy is first read.
    /// </summary>
    RealtimeBattleProxy _realtimeBattleProxy;
    /// <summary>
    /// The first read asks fayeProxy to create the proxy and caches it, so later reads get the same
    /// object while this instance lives.
    /// </summary>
    public RealtimeBattleProxy realtimeBattleProxy {
      get {
        var proxy = _realtimeBattleProxy ?? fayeProxy.CreateRealtimeBattleProxy();
        this._realtimeBattleProxy = proxy;
        return proxy;
      }
    }
  }
}

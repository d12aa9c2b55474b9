/*
 * Holds the fixed data behind the in-game tutorials: string quest and area codes, a KIND enum that
 * names each tutorial, and static dictionaries keyed by KIND or by scene name. A scene name looked
 * up in sceneNameToTutorialKind gives a list of kinds, and each kind in those lists has its steps
 * in kindToStepList and its heading in kindToTitle. naviTextList and targetName cover a different,
 * smaller set of kinds, pairing guidance lines with object names. Every table is a static field
 * filled once by a collection initializer when the type is first touched, so all callers share one
 * copy and no setup call is needed first. Nothing in this class reads or changes the tables after
 * they are built.
 */
using System.Collections.Generic;

namespace Jalriren.Core.Tutorial
{
	/// <summary>
	/// Has no instance members, only consts, nested enums and static tables, so every use goes
	/// through the type name; the class is not declared static, so creating an instance compiles,
	/// but that instance carries no data of its own.
	/// </summary>
	public class TutorialDatas
	{
        /// <summary>
        /// These codes are strings, so matching is exact text equality: "11011" will not equal the
        /// number 11011 or a padded form such as "011011". Being const, each value is copied into
        /// any assembly that compiles against it, so a changed code only reaches such callers after
        /// they are rebuilt.
        /// </summary>
        public const string FIRST_BATTLE_QUEST_CODE = "11011";
        /// <summary>
        /// Follows the first battle code by one, but only as text; nothing here computes one code
        /// from another, so each constant is changed on its own.
        /// </summary>
        public const string SECOND_BATTLE_QUEST_CODE = "11012";
        /// <summary>
        /// Third code in the run that begins at "11011"; like the others it names one quest and not
        /// a range, so a quest between two of these codes matches none of them.
        /// </summary>
        public const string PARTY_EDIT_QUEST_CDOE = "11013";
        /// <summary>
        /// The jump from "11013" to "11019" means these codes are not a dense run: a numeric range
        /// from the first code to this one would also cover "11014" through "11018".
        /// </summary>
        public const string LIMIT_BREAK_BATTLE_QUEST_CODE = "11019";

        /// <summary>
        /// Has a letter prefix, unlike the all-digit quest codes around it, so it can never equal
        /// one of them; ordinary string equality is case-sensitive, so "Area18" would not match it.
        /// </summary>
        public const string TUTORIAL_AREA_CODE = "area18";
        /// <summary>
        /// Named in the comment on KIND.ONLINE_ARENA_BUTTON; it lies outside the "110xx" run of the
        /// battle codes above, so no range drawn over those codes would include it, and only exact
        /// equality with this string identifies that quest.
        /// </summary>
        public const string COST_QUEST_CODE = "21801";

        /// <summary>
        /// Every quest code here has five digits, so ordinal string order and numeric order agree
        /// for them (for example "11019" sorts before "11069" either way); that would stop holding
        /// if a code of a different length were added.
        /// </summary>
        public const string PART_ONE_LAST_QUEST_CODE = "11069";

        /// <summary>
        /// Numbers are implicit and positional: NONE is 0 and each later member adds one, giving
        /// FIRST_BATTLE 1, END 13, ROOM 18 and SUPPORT 23. ONLINE_ARENA_BUTTON is not a new number
        /// but a second name for END's 13, so dictionaries treat the two as one key, and converting
        /// 13 to text may give either name. Inserting or reordering members shifts every later
        /// number and moves USEABLE_UNLOCK.GARDEN with it; the existing numbers stay stable only if
        /// new members are added after SUPPORT.
        /// </summary>
        public enum KIND
        {
            /// <summary>
            /// The only explicit value; 0 is also what an unset KIND field holds, so a default KIND
            /// reads as NONE. NONE, UNIT and MAGE_WARS_ENTRANCE appear in none of the tables below,
            /// so looking any of them up with a dictionary indexer throws KeyNotFoundException.
            /// </summary>
            NONE = 0
        ,   FIRST_BATTLE
        ,   SECOND_BATTLE
        ,   EDIT_PARTY
        ,   LIMIT_BREAK
        ,   UNIT
        ,   UNIT_POWER_UP
        ,   UNIT_WEAPON
        ,   UNIT_SKILL
        ,   WORLD_MAP
        ,   COST
        ,   GACHA
        ,   MAGE_WARS_ENTRANCE
        ,   END
        ,   ACHIEVEMENT
        ,   BOOK
        ,   SHOP
        ,   BAZAAR
        ,   ROOM
        ,   SUB_STORY
        ,   PART_TWO
		,   RAID
        , TOWER
        , SUPPORT
            // The hint at the battle button of quest 21801 (COST_QUEST_CODE), shown until the
            // closing tutorial (END) that follows that quest is done.
        , ONLINE_ARENA_BUTTON = END
        }

        /// <summary>
        /// Features first shown through a tutorial; each value is the unlocked_tutorials code of
        /// that tutorial, so PlayerVO.IsUnlockTutorial tells whether it has been shown.
        /// </summary>
        public enum USEABLE_UNLOCK
        {
            /// <summary>
            /// The cast to int is needed because a member of one enum cannot initialize a member of
            /// another enum without conversion; it makes GARDEN equal ROOM's number, 18 with the
            /// current member order. The "Garden" scene in sceneNameToTutorialKind lists KIND.ROOM,
            /// so the room tutorial and this unlock value share that one number, and if ROOM's
            /// position in KIND changes, GARDEN follows it at compile time.
            /// </summary>
            GARDEN = (int)KIND.ROOM
        }

        /// <summary>
        /// Ordered step lists for 17 kinds, one list per key; a List keeps the order written, so
        /// index 0 is the first line shown here. Each TutorialStep gets a text and two more
        /// strings, and neighbouring steps often repeat the same pair, as the first three
        /// FIRST_BATTLE steps share "Tutorial_Battle" and "Tutorial_Battle_0". The second COST step
        /// passes null as its text. Lengths run from 2 steps (SHOP) to 14 (EDIT_PARTY). A repeated
        /// key would make this initializer throw during type initialization, so every later use of
        /// the class would fail.
        /// </summary>
        public static Dictionary<KIND, List<TutorialStep>> kindToStepList = new Dictionary<KIND, List<TutorialStep>>()
        {
            {
                KIND.FIRST_BATTLE
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("戦闘についてエルがご説明致しますね。\n戦闘は主様が召喚した魔神が各自の判断で行動します。", "Tutorial_Battle", "Tutorial_Battle_0")
                ,   new TutorialStep("魔神はMPを消費して発動させる「スキル」と、\nMPを消費せず攻撃できる「通常攻撃」を使って戦います。", "Tutorial_Battle", "Tutorial_Battle_0")
                ,   new TutorialStep("こちらで魔神たちに指示することもできますが、\nまずは魔神たちの戦闘を見守ってみましょう。", "Tutorial_Battle", "Tutorial_Battle_0")
                }
            }
        ,   {
                KIND.SECOND_BATTLE
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("主様が魔神にスキルを指示をする方法をお教えしますね。", "Tutorial_Battle", "Tutorial_Battle_0")
                ,   new TutorialStep("魔神の顔アイコンをタップし、各種スキルを選んだあと\n対象を選ぶことでスキルが発動します。", "Tutorial_Battle", "Tutorial_Battle_1")
                ,   new TutorialStep("一度スキルを使用すると、次に発動可能になるには時間がかかりますので、\nタイミングを気を付けてくださいね。では、戦闘開始です！", "Tutorial_Battle", "Tutorial_Battle_2")
                }
            }
        ,   {
                KIND.EDIT_PARTY
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("エルが魔神の編成についてご説明いたしますね。", "Tutorial_Party", "Tutorial_Party_0")
                ,   new TutorialStep("魔神にはそれぞれコストがあります。", "Tutorial_Party", "Tutorial_Party_2")
                ,   new TutorialStep("主様の成長に合わせて出撃できる魔神のコスト上限は増加していきます。", "Tutorial_Party", "Tutorial_Party_1")
                ,   new TutorialStep("編成コストの上限が増えれば、それだけ多くの魔神を出撃させたり、\nより強い魔神を編成させることも可能になりますよ。", "Tutorial_Party", "Tutorial_Party_1")
                ,   new TutorialStep("編成には、メインパーティとサブパーティがあります。\n主様が直接指示を行えるのはメインパーティのみです。", "Tutorial_Party", "Tutorial_Party_3")
                ,   new TutorialStep("自動編成ボタンを押せば、自動で編成をすることが可能です。", "Tutorial_Party", "Tutorial_Party_4")
                ,   new TutorialStep("また、主様が個別に魔神を編成することもできます。\n吹き出しが出ている魔法陣をタップし、出撃したい魔神を選択し、\n決定ボタンを押すことで編成完了です。", "Tutorial_Party", "Tutorial_Party_5")
                ,   new TutorialStep("エルが編成時のポイントをお教え致しますね。", "Tutorial_Party", "Tutorial_Party_6")
                ,   new TutorialStep("編成には、前衛、中衛、後衛があります。\n前衛が敵に狙われやすく、後衛は狙われづらい性質があります。", "Tutorial_Party", "Tutorial_Party_6")
                ,   new TutorialStep("配置場所によって、配置できる魔神の武器種が異なります。", "Tutorial_Party", "Tutorial_Party_7")
                ,   new TutorialStep("前衛には、武器種が剣・槍・魔盾の魔神。", "Tutorial_Party", "Tutorial_Party_8")
                ,   new TutorialStep("中衛には大剣・双剣・大槌・弓銃・拳・大鎌・魔導書・宝珠の魔神。", "Tutorial_Party", "Tutorial_Party_9")
                ,   new TutorialStep("後衛には魔杖・精霊の魔神が配置可能です。", "Tutorial_Party", "Tutorial_Party_10")
                ,   new TutorialStep("……いきなりたくさん言われても不安ですよね。大丈夫ですよ、主様。\nエルが言った事を思い出したいときは？ボタンを押すと、\nもう一度チュートリアルを見ることができますので、ご安心下さい。", "Tutorial_Party", "Tutorial_Party_7")
                }
            }
        ,   {
                KIND.LIMIT_BREAK
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("スキルの中には、強力なＬＢ「リミットブレイク」というものがあります。", "Tutorial_Battle", "Tutorial_Battle_0")
                ,   new TutorialStep("魔神が攻撃をしたり、攻撃を受けることで、\n紫色のゲージで表示されているＬＢゲージが溜まっていきます。\nＬＢゲージが溜まると、ＬＢを発動することができるようになります。", "Tutorial_Battle", "Tutorial_Battle_LB")
                ,   new TutorialStep("ＬＢが発動可能な魔神がいた場合、魔神の顔アイコンが光ります。\nその後の操作は通常スキルと同様の操作です。", "Tutorial_Battle", "Tutorial_Battle_LB")
                ,   new TutorialStep("ＬＢは手動のみで行える操作です。\nまた1戦闘で同じリミットブレイクは一度しか使えません。\n戦況を見つつ、主様から魔神に指示をお願いします。", "Tutorial_Battle", "Tutorial_Battle_LB")
                ,   new TutorialStep("ＬＢを駆使してバトルを優位に進めましょう。", "Tutorial_Battle", "Tutorial_Battle_LB")
                }
            }
        ,   {
                KIND.UNIT_POWER_UP
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("強化についてご説明します。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement0"),
                    new TutorialStep("魔神のレベルアップは、敵を倒したりすると得られるマナを使って行います。\n注入ボタンを長押しするとレベルが上昇します。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement1"),
                    new TutorialStep("魔神のソウル強化は、敵を倒した際にドロップするソウルを使って行います。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement2"),
                    new TutorialStep("必要なソウルの数が揃っていると強化ボタンが点灯します。\nボタンを押すとソウルを強化できます。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement3"),
                    new TutorialStep("ソウルが足りない場合は、該当のソウルをタップし、素材情報から\n「ここに出撃」ボタンを押し、ソウルを採りに行くことができます。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement4"),
                    new TutorialStep("一定以上のソウル強化を行うと、ソウルランクがアップし、\nより多くの装備を身に着けられるようになります。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement5"),
                    new TutorialStep("使役する魔神にギフトを贈ることもできますよ。\n魔神たちへのギフトはクエスト報酬などで手に入れることができます。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement6"),
                    new TutorialStep("ギフトは３つを宝箱に入れて贈りましょう。\n宝箱を魔神まで届けてあげると、親愛の欠片がたまります。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement7"),
                    new TutorialStep("親愛の欠片がいっぱいになった時点で、魔神に触れてあげると親愛Lvがアップします。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement8"),
                    new TutorialStep("親愛Lvが上がっていくと、魔神が強くなるだけでなく\n出撃する際のコストが下がるなど良いこともありますよ。", "Tutorial_Unit_Enhancement", "Tutorial_Unit_Enhancement9")
                }
            }
        , {
                KIND.UNIT_WEAPON
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("装備についてご説明します。", "Tutorial_Unit_Equipment", "Tutorial_Unit_Equipment0"),
                    new TutorialStep("装備枠をタップし、装備一覧から装備品を選びます。\n装備品には装備できる条件がありますので、気をつけて下さいね。", "Tutorial_Unit_Equipment", "Tutorial_Unit_Equipment1"),
                    new TutorialStep("装備品は、装備強化ボタンをタップし、\n強化素材を選んで強化ボタンを押すと強化することができます。", "Tutorial_Unit_Equipment", "Tutorial_Unit_Equipment2")
                }
            }
        , {
                KIND.UNIT_SKILL
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("スキルについてご説明します。", "Tutorial_Unit_Skill", "Tutorial_Unit_Skill0"),
                    new TutorialStep("スキルは３つセットすることができます。\nスキル枠を押すことで、スキルの変更や、強化を行うことができます。", "Tutorial_Unit_Skill", "Tutorial_Unit_Skill1"),
                    new TutorialStep("また、スキルの書を使用することで、新しくスキルを習得することができます。\n習得ボタンを押し、スキルの書一覧からスキルの書を選びます。\nスキルには習得できる条件がありますので、気をつけて下さいね。", "Tutorial_Unit_Skill", "Tutorial_Unit_Skill2"),
                    new TutorialStep("習得したスキルはスキル一覧に追加され、セットできるようになります。", "Tutorial_Unit_Skill", "Tutorial_Unit_Skill2")
                }
            }
        ,   {
                KIND.WORLD_MAP
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("これが、主様が魔導師として活動している地域のマップです。\n物語の進行によって、新たな地域（シンボル）が追加されていき、\n様々なクエストを受けることができるようになります。", "Tutorial_World", "Tutorial_WorldMap1")
                ,   new TutorialStep("地域（シンボル）をタップすると、\nクエストのリストが表示されます。", "Tutorial_World", "Tutorial_WorldMap2")
                ,   new TutorialStep("初めてのシンボルでは、まず「近隣調査」クエストに挑戦しましょう。\n「近隣調査」クエストクリア後に多くのクエストが開放されますよ。\n覚えておいて下さいね。", "Tutorial_World", "Tutorial_WorldMap2")
                ,   new TutorialStep("クエストには様々な種類があり、\n魔神の強化素材やアイテムなどを集めることができます。", "Tutorial_World", "Tutorial_WorldMap3")
                ,   new TutorialStep("クエストの中にはストーリーやクエストの進行によって\n開放されていないものもありますので注意して下さいね。\n", "Tutorial_World", "Tutorial_WorldMap4")
                ,   new TutorialStep("チャレンジクエストでは３つのミッションがあり、\n各ミッションをクリアすると、アイテムを貰うことができますよ。", "Tutorial_World", "Tutorial_WorldMap5")
                ,   new TutorialStep("一度クリアしたクエストは、\n「戦闘スキップ」と「自動周回」を使用することが出来ます。", "Tutorial_World", "Tutorial_WorldMap6")
                ,   new TutorialStep("戦闘スキップは「不戦の杯」を使用することで、\nバトルをせずに戦闘結果のみを得ることが出来ます。", "Tutorial_World", "Tutorial_WorldMap6")
                ,   new TutorialStep("自動周回は戦闘回数をあらかじめ設定し、\n連続してバトルに挑むことが出来ます。\nアイテムの収集に、ぜひ活用して下さいね。", "Tutorial_World", "Tutorial_WorldMap8")
                }
            }
        ,   {
                KIND.COST
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("一度に編成できる魔神のコストには上限があり、\n主様のプレイヤーランクに応じてコスト上限も上がっていきますが、\n今回はすぐに上限を上げる方法をご紹介します。", "Tutorial_AddCost", "Tutorial_AddCost_1")
                ,   new TutorialStep(null, "Tutorial_AddCost", "Tutorial_AddCost_2")
                ,   new TutorialStep("コスト表示の右側にある「+」ボタンを押すと、\nコスト拡張のダイアログが出てきます。\n内容を確認して決定ボタンを押して下さい。", "Tutorial_AddCost", "Tutorial_AddCost_4")
                ,   new TutorialStep("一度コスト拡張を行うと、期限内はコスト上限が増加した状態で編成できますよ。\n有効期限が終わるまでは再びコストを拡張することは出来ませんのでご注意ください。", "Tutorial_AddCost", "Tutorial_AddCost_5")
                }
            }
        ,   {
                KIND.SHOP
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("主様、ショップで買い物ができるようになりましたよ。\nショップでは、通貨を使用することにより様々なアイテムと交換することが出来ます。\nお店ごとに使用する通貨が異なっており、取り扱っている商品も異なります。", "Tutorial_shop", "Tutorial_shop_1")
                ,   new TutorialStep("必要な通貨が欲しいときは左下の「通貨説明」のボタンを押すと\nそれぞれの通貨の説明と入手場所へ移動することが出来ますよ。", "Tutorial_shop", "Tutorial_Shop_2")
                }
            }
        ,   {
                KIND.BAZAAR
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("主様、バザーに参加出来るようになりました。\n仲間たちと取引してアイテムを売買しましょう。", "Tutorial_Bazar", "Tutorial_Bazar_1")
                ,   new TutorialStep("バザーではマナやバザーコインを使用して、\nアイテムを出品・購入することができます。", "Tutorial_Bazar", "Tutorial_Bazar_1")
                ,   new TutorialStep("出品は「出品所」から行うことができます。", "Tutorial_Bazar", "Tutorial_Bazar_2")
                ,   new TutorialStep("出品したいアイテムを選択し、個数と単価を決めましょう。", "Tutorial_Bazar", "Tutorial_Bazar_3")
                ,   new TutorialStep("他の人がどれくらいの価格で取引しているかを知りたい時は\n「取引履歴」から確認することが出来ますよ。", "Tutorial_Bazar", "Tutorial_Bazar_4")
                ,   new TutorialStep("出品したものを確認する際は「出品中」のタブを確認して下さい。", "Tutorial_Bazar", "Tutorial_Bazar_5")
                ,   new TutorialStep("もし出品を取り消したい場合は、\nアイテムを選択して出品をキャンセルできますよ。", "Tutorial_Bazar", "Tutorial_Bazar_6")
                ,   new TutorialStep("また、アイテムは出品してもすぐにはバザーには並ばず、\nしばらくは出品受付中となります。", "Tutorial_Bazar", "Tutorial_Bazar_7")
                ,   new TutorialStep("しばらくするとバザーに並び始めますので、\nもし間違って出品してしまった際も\n慌てずに出品を取り消すことが出来ますよ。", "Tutorial_Bazar", "Tutorial_Bazar_7")
                ,   new TutorialStep("購入は「購入所」から行うことができます。\n掘り出しものが見つかることもありますから、こまめにチェックしてみてくださいね。", "Tutorial_Bazar", "Tutorial_Bazar_8")
                }
            }
        ,   {
                KIND.ROOM
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("ルームでは魔導書の中の魔神たちの生活を覗くことができます。", "Tutorial_Room", "Tutorial_Room0")
                ,   new TutorialStep("中央にクリスタルのようなものがありますね。", "Tutorial_Room", "Tutorial_Room1")
                ,   new TutorialStep("こちらはガーディアンと言って、このルームの力を表しています。\n主様がのちに参加される「魔導戦」にて主様の陣営を守る役割をもちます。", "Tutorial_Room", "Tutorial_Room2")
                ,   new TutorialStep("ガーティアンは、ルーム内の「魔神」「家具」によって能力値が変化します。", "Tutorial_Room", "Tutorial_Room3")
                ,   new TutorialStep("魔神はこちらの「配備」ボタンから配備します。", "Tutorial_Room", "Tutorial_Room4")
                ,   new TutorialStep("配備された魔神の中からランダムにルームに出没します。", "Tutorial_Room", "Tutorial_Room5")
                ,   new TutorialStep("家具はこちらの「ショップ」から購入できます。", "Tutorial_Room", "Tutorial_Room6")
                ,   new TutorialStep("購入した家具はこちらの「設置」ボタンで自由に設置が出来ますよ。", "Tutorial_Room", "Tutorial_Room7")
                ,   new TutorialStep("家具はカテゴリごとに分かれており、\nカテゴリによって設置できる個数が違いますので\n注意してくださいね。", "Tutorial_Room", "Tutorial_Room8")
                ,   new TutorialStep("また、ルーム全体にもコストが設定されており、\nコストは空間の石板によって拡張が可能です。", "Tutorial_Room", "Tutorial_Room9")
                ,   new TutorialStep("魔導戦については時が来れば、エルからお知らせしますのでご安心下さい。\n魔神たちのために様々な家具を設置し、快適な空間にしてあげましょう。", "Tutorial_Room", "Tutorial_Room9")
                }
            }
        ,   {
                KIND.SUB_STORY
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("主様、サブストーリーが解放されたようです。", "Tutorial_SubStory", "Tutorial_Substory_1")
                ,   new TutorialStep("サブストーリーはメインストーリーの進行に応じて、\nワールドの各地のシンボルに追加されていきます。", "Tutorial_SubStory", "Tutorial_Substory_1")
                ,   new TutorialStep("サブストーリーでは魔神たちの過去の記憶を知ることが出来ます。", "Tutorial_SubStory", "Tutorial_Substory_2")
                ,   new TutorialStep("クリアすることでその魔神を手に入れることが出来ますが、\nサブストーリーで手に入れた魔神はスキルを持っていないので\n注意して下さいね。", "Tutorial_SubStory", "Tutorial_Substory_2")
                ,   new TutorialStep("既に所持している魔神を手に入れた際は、\n親愛の欠片に変化します。", "Tutorial_SubStory", "Tutorial_Substory_2")
                ,   new TutorialStep("いろいろなサブストーリーに挑戦してみましょう。", "Tutorial_SubStory", "Tutorial_Substory_2")
                }
            }
        ,   {
                KIND.PART_TWO
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("これより先、メインストーリーは「サタナエル編」「ベルゼブブ編」\n「サマエル編」「アザゼル編」の４つに分岐します。\nそれぞれ独立したストーリーで、どこから進めて頂いても構いません。", "Tutorial_StoryLine", "Tutorial_storyLine1")
                ,   new TutorialStep("メインストーリーを切り替える時は、\n「ストーリー切り替え」ボタンを押してください。", "Tutorial_StoryLine", "Tutorial_storyLine2")
                ,   new TutorialStep("それでは、主様の歩む道が未来へと繋がっていますように…", "Tutorial_StoryLine", "Tutorial_storyLine1")
                }
            }
        ,   {
                KIND.RAID
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("主様、レイドクエストができるようになりましたよ。", "Tutorial_Raid", "Tutorial_Raid_1"),
                    new TutorialStep("レイドクエストとは、各地のフリークエストで入手できる\n専用のオーブを供物として幻影の名残を喚び出し、\n仲間と協力してリアルタイムで敵を討伐するクエストです。", "Tutorial_Raid", "Tutorial_Raid_1"),
                    new TutorialStep("幻影を喚び出すオーブは、\nその幻影クエストが出現している地域のフリークエストで入手するか\nオーブコインを集めてショップで交換することができます。", "Tutorial_Raid", "Tutorial_Raid_2"),
                    new TutorialStep("レイドのやり方をエルがご説明しますね。\nまず、レイドクエストを選びます。", "Tutorial_Raid", "Tutorial_Raid_3"),
                    new TutorialStep("「主催」はオーブを消費し、レイドを開催することができ、", "Tutorial_Raid", "Tutorial_Raid_4"),
                    new TutorialStep("「参加」は現在開催中のレイドに参戦することができます。\n参加をする場合はオーブコインを消費します。", "Tutorial_Raid", "Tutorial_Raid_5"),
                    new TutorialStep("主催ボタンを押した後、自分のパーティを編成し、\n募集開始ボタンを押すことで、一緒に戦う仲間に募集をかけられます。", "Tutorial_Raid", "Tutorial_Raid_6"),
                    new TutorialStep("募集をすると全ユーザーのヘッダー部分に\nレイド募集を知らせるの通知が表示されます。", "Tutorial_Raid", "Tutorial_Raid_11"),
                    new TutorialStep("レイドマークをタップすることで\n現在募集中のレイド一覧を見ることが出来ます。", "Tutorial_Raid", "Tutorial_Raid_12"),
                    new TutorialStep("特定の仲間と一緒にレイドを行いたい場合は、\n合言葉を設定した個人部屋から仲間とレイドに行くことができます。", "Tutorial_Raid", "Tutorial_Raid_7"),
                    new TutorialStep("合言葉でレイドに参戦する際は、\n募集一覧に個人部屋は表示されませんので、\n教えてもらった合言葉を入力して参戦しましょう。", "Tutorial_Raid", "Tutorial_Raid_8"),
                    new TutorialStep("仲間を募集する場合、「NPCを呼ぶ」ボタンを押すことで\nすぐに集めることもできますよ。活用してくださいね。", "Tutorial_Raid", "Tutorial_Raid_9"),
                    new TutorialStep("ショップでアイテムと交換できる「共闘コイン」を入手できますよ。\n他の魔導師と協力して、幻影の名残を倒しましょう！","Tutorial_Raid", "Tutorial_Raid_10"),
                }
            }
        ,   {
                KIND.TOWER
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("「追憶の塔」は様々な財宝が眠っていると言われるダンジョンです。", "Tutorial_Tower", "Tutorial_Tower_1"),
                    new TutorialStep("塔は非常に不安定で、時間が経つとその姿を変えてしまいます。\n探索を行う際は残時間に注意してください。", "Tutorial_Tower", "Tutorial_Tower_2"),
                    new TutorialStep("塔で倒された魔神は戦闘不能状態となり、\n同じ塔に出撃させることができなくなります。", "Tutorial_Tower", "Tutorial_Tower_3"),
                    new TutorialStep("戦闘不能状態は「リザレクション」を使用することで\n一度に４ユニットまで回復させることができます。\nしかし、再使用には長大なクールタイムが必要となります。", "Tutorial_Tower", "Tutorial_Tower_4"),
                    new TutorialStep("追憶の塔での戦闘に勝利すると、特殊な宝箱を入手することがあります。\n解錠には時間がかかりますが、貴重なアイテムを得られるかもしれません。", "Tutorial_Tower", "Tutorial_Tower_5"),
                    new TutorialStep("他にも塔によって様々な制約が発生することもあるようですね。\n追憶の塔の探索は簡単ではありませんが、\n財宝を見つけることが出来れば、必ずや主様の力となるでしょう。", "Tutorial_Tower", "Tutorial_Tower_1"),
                }
            }
        ,   {
                KIND.SUPPORT
            ,   new List<TutorialStep>()
                {
                    new TutorialStep("エルが「支援部隊」についてご説明いたします。", "Tutorial_Support", "Tutorial_Support1"),
                    new TutorialStep("支援部隊に魔神を配備することで、\n出撃部隊の魔神のステータスを上げることができます。", "Tutorial_Support", "Tutorial_Support1"),
                    new TutorialStep("支援部隊を配備するには、\n画面上部にある「支援部隊」のボタンを押すことで、\n支援部隊用の配備画面に切り替えます。", "Tutorial_Support", "Tutorial_Support2"),
                    new TutorialStep("こちらで出撃部隊と同様にユニットを配置することができますが、\n支援部隊の配備にはいくつか条件があります。", "Tutorial_Support", "Tutorial_Support2"),
                    new TutorialStep("まず<color=#d41f1fff>出撃部隊の魔神のレアリティが「SR」「SRμ」以上であること。</color>\n出撃部隊に配備した魔神のレアリティが「R」以下の場合は\n支援部隊を配備できません。", "Tutorial_Support", "Tutorial_Support3"),
                    new TutorialStep("そして、<color=#d41f1fff>出撃部隊の魔神と同じ武器種の魔神</color>であれば、\n支援部隊に配備することができます。", "Tutorial_Support", "Tutorial_Support3"),
                    new TutorialStep("なお、支援部隊の魔神は編成Costが半分になります。", "Tutorial_Support", "Tutorial_Support4"),
                    new TutorialStep("また、支援の効果は支援を行う魔神のソウルランクに応じて高くなります。\r\n配備する魔神はソウル強化を行うとよいでしょう。", "Tutorial_Support", "Tutorial_Support5"),
                    new TutorialStep("以上で支援部隊についての説明を終わります。\nうまく活用して、戦いを有利に進めましょう。", "Tutorial_Support", "Tutorial_Support6"),
                }
            }
        };

        /// <summary>
        /// Its 17 keys are exactly the keys of kindToStepList, so every kind with steps has a
        /// heading and no heading lacks steps. A kind added to one table but not the other would
        /// throw KeyNotFoundException on an indexer lookup in the table that lacks it, while
        /// TryGetValue would return false instead.
        /// </summary>
        public static Dictionary<KIND, string> kindToTitle = new Dictionary<KIND, string>()
        {
            { KIND.FIRST_BATTLE     , "戦闘について" }
        ,   { KIND.SECOND_BATTLE    , "スキルのマニュアル操作について" }
        ,   { KIND.EDIT_PARTY       , "編成について" }
        ,   { KIND.LIMIT_BREAK      , "リミットブレイクについて" }
        ,   { KIND.UNIT_POWER_UP    , "魔神の強化について" }
        ,   { KIND.UNIT_WEAPON      , "装備について" }
        ,   { KIND.UNIT_SKILL       , "スキルについて" }
        ,   { KIND.WORLD_MAP        , "ワールドについて" }
        ,   { KIND.COST             , "コスト上限の拡張について" }
        ,   { KIND.SHOP             , "ショップについて" }
        ,   { KIND.BAZAAR           , "バザーについて" }
        ,   { KIND.ROOM             , "ルームについて" }
        ,   { KIND.SUB_STORY        , "サブストーリーについて" }
        ,   { KIND.PART_TWO         , "メインストーリーの分岐について" }
        ,   { KIND.RAID             , "レイド（共闘）クエストについて"}
        ,   { KIND.TOWER            , "追憶の塔について"}
        ,   { KIND.SUPPORT          , "支援部隊について"}
        };

        /// <summary>
        /// Guidance lines for seven kinds, four of which (GACHA, END, ACHIEVEMENT, BOOK) have no
        /// entry in kindToStepList, so this table is not a subset of the step table. Each list
        /// holds one or two lines. Because ONLINE_ARENA_BUTTON equals END, a lookup with either
        /// name returns the same two END lines. The embedded \n breaks are part of the stored text.
        /// </summary>
        public static Dictionary<KIND, List<string>> naviTextList = new Dictionary<KIND, List<string>>()
        {
            {
                KIND.EDIT_PARTY
            ,   new List<string>()
                {
                    "主様、サブパーティが解放されたようです。\nさっそく魔神を編成してみましょう。"
                }
            }
        ,   {
                KIND.GACHA
            ,   new List<string>()
                {
                    "主様、次なる戦いに備えて戦力を整えましょう。\nまず「召喚」を行いますので、こちらへどうぞ。"
                }
            }

        //  ワールド
        ,   {
                KIND.WORLD_MAP
            ,   new List<string>()
                {
                    "次は「ワールド」に行ってフリークエストを行ってみましょう。\nストーリーが進行したことで、挑戦できるクエストが増えているはずです。"
                ,   "さっそくクエストに挑戦してみましょう。\n深淵の森へ行き、近隣調査を行います。"
                }
            }

        //  コスト
        ,   {
                KIND.COST
            ,   new List<string>()
                {
                    "今回はエルが主様のために、1度だけコスト上限の拡張ができるように手配いたしました。\nさっそく拡張してみましょう。"
                ,   "これでコストの上限が上がりました。\nパーティに魔神を追加して、戦闘に行ってみましょう。"
                }
            }

        //  最後
        ,   {
                KIND.END
            ,   new List<string>()
                {
                    "クエストをクリアすると報酬も貰えますので、\n積極的にクエストに挑戦していきましょう。\nでは一度「ホーム」に戻りましょう。"
                ,   "これでエルの説明を終了したいと思います。\n最初のうちは、メインストーリーを進めたり、フリークエストで力を磨いていくと良いですよ。\nでは主様、一緒に偉大な魔導師を目指しましょう。"
                }
            }

        //  任務
        ,   {
                KIND.ACHIEVEMENT
            ,   new List<string>()
                {
                    "任務では達成内容に応じて、\n報酬を受け取ることが出来ますよ。\nランクアップで解放される任務もあります。\nまずは日課や初級任務から始めてみましょう。"
                }
            }

        //  図鑑
        ,   {
                KIND.BOOK
            ,   new List<string>()
                {
                    "図鑑では魔神、天魔、LBの詳細を確認できます、\n所持数、討伐数、目撃数に応じて報酬が貰えます。\nたくさん埋めていきましょう。"
                }
            }
        };

        /// <summary>
        /// Object names for five kinds, all of which also have lines in naviTextList. The list
        /// lengths differ from theirs: WORLD_MAP has four names against two lines, GACHA two names
        /// against one, END one name against two, so position i here does not correspond to line i
        /// there. "Btn_Back" appears under both WORLD_MAP and END, so one name can be a target in
        /// more than one tutorial. The "(Clone)" suffix is part of the stored strings.
        /// </summary>
        public static Dictionary<KIND, List<string>> targetName = new Dictionary<KIND, List<string>>()
        {
            {
                KIND.EDIT_PARTY
            ,   new List<string>()
                {
                    "AutoDeployButton"
                }
            }
        ,   {
                KIND.GACHA
            ,   new List<string>()
                {
                    "SummonButton"
                ,   // 10連
                    "10Gacha_Button"
                }
            }

        //  ワールド
        ,   {
                KIND.WORLD_MAP
            ,   new List<string>()
                {
                    "Btn_Back"
                ,   "WorldButton"
                ,   "WorldAreaSymbol(Clone)"
                ,   "WorldQuestListItem(Clone)"
                }
            }

        //  コスト
        ,   {
                KIND.COST
            ,   new List<string>()
                {
                    "BattleButton"
                ,   "CostExpandButton"
                }
            }

        //  最後
        ,   {
                KIND.END
            ,   new List<string>()
                {
                    "Btn_Back"
                }
            }
        };

        /// <summary>
        /// Maps a scene name to the tutorials that belong to it. Each of the 17 kinds in
        /// kindToStepList appears in exactly one list here, and no list names a kind outside that
        /// table, so every kind reached through a scene has steps and a title. Keys use the default
        /// string comparer, which is ordinal and case-sensitive: "home" would not find "Home". An
        /// unlisted scene name makes an indexer lookup throw and TryGetValue return false. Order
        /// inside each list is as written, for example FIRST_BATTLE, SECOND_BATTLE, LIMIT_BREAK for
        /// "SoloBattle".
        /// </summary>
        public static Dictionary<string, List<KIND>> sceneNameToTutorialKind = new Dictionary<string, List<KIND>>()
        {
            {
                "SoloBattle"
            ,   new List<KIND>()
                {
                    KIND.FIRST_BATTLE
                ,   KIND.SECOND_BATTLE
                ,   KIND.LIMIT_BREAK
                }
            }
        ,   {
                "PartyEdit"
            ,   new List<KIND>()
                {
                    KIND.EDIT_PARTY
                ,   KIND.COST
                ,   KIND.SUPPORT
                }
            }
        ,   {
                "Unit"
            ,   new List<KIND>()
                {
                    KIND.UNIT_POWER_UP
                ,   KIND.UNIT_WEAPON
                ,   KIND.UNIT_SKILL
                }
            }
        ,   {
                "World"
            ,   new List<KIND>()
                {
                    KIND.WORLD_MAP
                , KIND.SUB_STORY
                , KIND.RAID
                }
            }
        ,   {
                "Shop"
            ,   new List<KIND>()
                {
                    KIND.SHOP
                ,   KIND.BAZAAR
                }
            }
        ,   {
                "Garden"
            ,   new List<KIND>()
                {
                    KIND.ROOM
                }
            }
        ,   {
                "Home"
            ,   new List<KIND>()
                {
                    KIND.PART_TWO
                }
            }
        ,   {
                "Tower"
            ,   new List<KIND>()
                {
                    KIND.TOWER
                }
            }
        };
    }
}

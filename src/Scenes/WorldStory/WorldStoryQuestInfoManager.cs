/*
 * Fills a quest info panel with the reward icon, required AP, recommended rank, a drop item list
 * and an enemy list, all built from master data for a quest code. Each list becomes horizontally
 * scrollable with arrows only once it has at least six icons, and Update then shows each arrow
 * only while there is room to scroll that way. The quest code is cached, so a call for the quest
 * already shown skips the rebuild and only invokes onClose. OnDisable clears the cache so that the
 * next open rebuilds.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Sound;
using Jalriren.VO;
using Jalriren.SceneController;
using Scenes.Shared.Icon;


namespace Scenes.WorldStory
{
	public class WorldStoryQuestInfoManager : MonoBehaviour
	{
		[SerializeField] private RewardItemIcon _rewardItemIcon;
		private const float REWARD_ICON_SIZE = 110;

		[SerializeField] private ScrollRect _enemyListScrollRect;
		[SerializeField] private GameObject _enemyLeftArrow;
		[SerializeField] private GameObject _enemyRightArrow;

		[SerializeField] private ScrollRect _dropItemListScrollRect;
		[SerializeField] private GameObject _dropItemLeftArrow;
		[SerializeField] private GameObject _dropItemRightArrow;
		[SerializeField] private Transform _dropItemListParent;
		[SerializeField] private GameObject _dropItemIconPrefab;

		[SerializeField] private Text _requiredAPText;
		[SerializeField] private Text _recommendedRankText;
				 
		[SerializeField] private GameObject _enemyIconPrefab;

		private string _questCode;

		/// <summary>
		/// Child count at which a list becomes scrollable. Six icons turn on scrolling and arrows;
		/// five or fewer stay fixed.
		/// </summary>
		private const int DISP_ARROR_NUM = 6;
		private float DROP_ITEM_ICON_SIZE = 91.44f;

	
		public void Initialize (string code, System.Action onClose)
		{
			// The same code as last time means the panel already shows this quest, so onClose is
			// invoked and nothing is rebuilt.
			if (code == _questCode) {
				onClose.Invoke ();
				return;
			}

			foreach (Transform child in _enemyListScrollRect.content.transform) {
				Destroy (child.gameObject);
			}

			_questCode = code;

			QuestMasterVO questMaster = MasterVO.Instance.QuestMasterDic [code];
			// 報酬アイテム
			_rewardItemIcon.Initialize (questMaster.reward_code, 128f, questMaster.reward_amount);
			var button = _rewardItemIcon.GetComponent<MyButton> ();
			// The button is added only once. Its listener reads _questCode when clicked, so it
			// always follows the quest currently shown.
			if (button == null) {
				_rewardItemIcon.gameObject.AddComponent<MyButton> ().onClick.AddListener (OnClickRewardItemIcon);
			}

			_requiredAPText.text = questMaster.required_ap.ToString ();
			_recommendedRankText.text = questMaster.recommended_rank.ToString ();

			SetDropItemList (questMaster);

			CreateEnemyList (questMaster.enemyUnitMasters);

			// For example, 6 enemy icons turn horizontal scrolling on and show both arrows; 5 turn
			// it off and hide them.
			_enemyListScrollRect.horizontal = _enemyListScrollRect.content.transform.childCount >= DISP_ARROR_NUM;
			_enemyLeftArrow.SetActive (_enemyListScrollRect.horizontal);
			_enemyRightArrow.SetActive (_enemyListScrollRect.horizontal);

			_dropItemListScrollRect.horizontal = _dropItemListScrollRect.content.transform.childCount >= DISP_ARROR_NUM;
			_dropItemLeftArrow.SetActive (_dropItemListScrollRect.horizontal);
			_dropItemRightArrow.SetActive (_dropItemListScrollRect.horizontal);
		}

		private void Update ()
		{
			if (_enemyListScrollRect.horizontal) {
				// normalizedPosition.x is 0 at the left edge and 1 at the right, so at 0 only the
				// right arrow shows.
				_enemyLeftArrow.SetActive (_enemyListScrollRect.normalizedPosition.x > 0);
				_enemyRightArrow.SetActive (_enemyListScrollRect.normalizedPosition.x < 1);
			}
				
			if (_dropItemListScrollRect.horizontal) {
				_dropItemLeftArrow.SetActive (_dropItemListScrollRect.normalizedPosition.x > 0);
				_dropItemRightArrow.SetActive (_dropItemListScrollRect.normalizedPosition.x < 1);
			}
		}

		/// <summary>
		/// 落とすアイテムリストを構成する
		/// </summary>
		/// <param name="questMaster">Quest master.</param>
		private void SetDropItemList (QuestMasterVO questMaster)
		{
			// 一旦リストを削除
			foreach (Transform child in _dropItemListParent) {
				Destroy (child.gameObject);
			}

			// ドロップアイテムリスト取得。対象の敵グループを絞り込む
			List<EnemyGroupMasterVO> groupMasters = MasterVO.Instance.enemy_group_masters.FindAll (a => {
				// Enemy groups are matched by their numeric code, as a string, against the quest's
				// target_codes.
				return questMaster.target_codes.Contains (a.code.ToString ());
			});

			// ドロップアイテムリスト取得
			List<DropItem> dropItemMasters = groupMasters
				.SelectMany (a => a.currentDropItemMasters) 
				.Distinct () // 重複排除
				.ToList ();

			// お金リスト取得。０を除去
			List<int> moneyList = groupMasters
				.Select (a => a.money).ToList ()
				.Where (a => a != 0) // ０は除去
				.ToList ();

			// お金アイテムマスター
			ItemMasterVO moneyItemMaster = MasterVO.Instance.item_masters.Find (a => {
				return a.kind == (int)ItemMasterVO.ITEM_KIND.MONEY;
			});

			// One money icon appears if any matched group has nonzero money. It is initialized
			// with constant arguments rather than the groups' money values.
			if (moneyList.Count != 0) {
				// お金アイテム
				var dropItemIcon = Instantiate (_dropItemIconPrefab).GetComponent<DropItemIcon> ();
				dropItemIcon.transform.SetParent (_dropItemListScrollRect.content.transform, false);
				dropItemIcon.GetRectTransform ().anchoredPosition = Vector2.zero;
				dropItemIcon.Initialize (moneyItemMaster.code, 1, 1000, DROP_ITEM_ICON_SIZE);

				var myButton = dropItemIcon.gameObject.AddComponent<MyButton> ();
				myButton.onClick.AddListener (() => {
					SoundManager.Instance.PlaySharedSE (SharedSEContainer.KIND.DECIDE);
					DialogManager.OpenItemDetailDialog (moneyItemMaster.code);
				});
			}

			// 重複したアイテムを削除
			List<DropItem> items = new List<DropItem> ();
			// Distinct above removes only equal DropItem instances. This loop also skips an entry
			// whose drop_ratio and item_code match one already shown. For example, two groups
			// dropping item X at the same ratio give one icon, but the same item at different
			// ratios gives two.
			foreach (DropItem dropItem in dropItemMasters) {
				if (items.Find (a => {
					return a.drop_ratio == dropItem.drop_ratio
					&& a.item_code == dropItem.item_code;
				}) != null)
					continue;

				var dropItemIcon = Instantiate (_dropItemIconPrefab).GetComponent<DropItemIcon> ();
				dropItemIcon.transform.SetParent (_dropItemListParent, false);
				dropItemIcon.GetRectTransform ().anchoredPosition = Vector2.zero;
				dropItemIcon.Initialize (dropItem, false, DROP_ITEM_ICON_SIZE);

				var myButton = dropItemIcon.gameObject.AddComponent<MyButton> ();
				myButton.onClick.AddListener (() => {
					SoundManager.Instance.PlaySharedSE (SharedSEContainer.KIND.DECIDE);
					DialogManager.OpenItemDetailDialog (dropItem.item_code);
				});

				items.Add (dropItem);
			}
		}

		// AP足りなくて戦闘出来ないボタンをクリック
		public void OnClickDisableBattleButton ()
		{
			ShortMessage.Show ("APが足りません");
		}

		private void OnDisable ()
		{
			// Clearing the cached code makes the next Initialize rebuild, even for the same quest.
			_questCode = "";
		}

		/// <summary>
		/// 報酬アイテムアイコン選択イベント
		/// </summary>
		public void OnClickRewardItemIcon ()
		{
			SoundManager.Instance.PlaySharedSE (SharedSEContainer.KIND.DECIDE);

			// Uses the quest code cached by the last Initialize.
			QuestMasterVO questMaster = MasterVO.Instance.QuestMasterDic [_questCode];

			DialogManager.OpenItemDetailDialog (questMaster.reward_code);
		}

		/// <summary>
		/// 敵グループアイコン選択イベント
		/// </summary>
		/// <param name="enemyUnitMaster">Enemy unit master.</param>
		public void OnClickEnemyIcon (EnemyUnitMasterVO enemyUnitMaster)
		{
			EnemyInfoDialog dialog = Instantiate (DialogManager.enemyInfoDialogPrefab)
				.GetComponent<EnemyInfoDialog> ();

			dialog.Initialize (enemyUnitMaster);

			DialogManager.Open (dialog);
		}

		private void CreateEnemyList (List<EnemyUnitMasterVO> enemyUnitMasters)
		{
			foreach (EnemyUnitMasterVO enemyUnitMaster in enemyUnitMasters) {
				var enemyIconRootGO = Instantiate (_enemyIconPrefab, _enemyListScrollRect.content.transform);
				var enemyIcon = enemyIconRootGO.GetComponent<Scenes.Shared.EnemyIcon> ();
				// The count comes from the quest, keyed by enemy code, so _questCode must already
				// be set; Initialize sets it before calling this.
				enemyIcon.Set (enemyUnitMaster, MasterVO.Instance.QuestMasterDic [_questCode].GetEnemyNum (enemyUnitMaster.code));
				// A Button is added at runtime, and its listener opens the info dialog for the
				// enemy captured here.
				enemyIconRootGO.AddComponent<Button> ()
					.onClick.AddListener (() => {
						SoundManager.Instance.PlaySharedSE (SharedSEContainer.KIND.DECIDE);
						OnClickEnemyIcon (enemyUnitMaster);
					});
			}
		}
	}
}

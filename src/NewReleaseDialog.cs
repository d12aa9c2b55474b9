/*
 * Builds a dialog that announces either newly unlocked quests or a newly unlocked area. SetQuest
 * or SetAria sets the heading and starts one asset bundle load for each area image. When a load
 * finishes, its callback writes the texture and names into a template row, which is the parent of
 * the icon, and clones it under _contensParent. Rows therefore appear in the order the loads
 * complete. The load handles are kept in _dispose so that Dispose can release them.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using System.Collections.Generic;
using Jalriren.SceneController;
using Jalriren.Core;

public class NewReleaseDialog : DialogBase {
	[SerializeField] Text _title;
	[SerializeField] RawImage _questAreaIcon;
	[SerializeField] Text _questTitle;
	[SerializeField] Text _questAreaTitle;
	[SerializeField] Transform _contensParent;
	[SerializeField] RawImage _ariaIcon;
	[SerializeField] Text _ariaName;

	List<System.IDisposable> _dispose;

	protected override string InAnimName {
		get {
			return "new_quest_in";
		}
	}

	public void SetQuest(List<QuestMasterVO> quests) {
		_title.text = "新しいクエストが解放されました";

		// Each call replaces the handle list, so only loads started by the latest Set call are
		// disposed later.
		_dispose = new List<System.IDisposable>();
		foreach (QuestMasterVO quest in quests) {
			AreaMasterVO area = MasterVO.Instance.AreaMasterDic[quest.area_code];
			_dispose.Add(SceneLoader.Instance
				.LoadAssetBundleAsync
				(area.image_path,
				a => {
					_questAreaIcon.texture = a as Texture2D;
					_questTitle.text = quest.name;
					_questAreaTitle.text = area.name;
					// Every callback overwrites the same template row before copying it, so each
					// clone keeps the values the template held at copy time.
					var go = GameObject.Instantiate(_questAreaIcon.transform.parent, _contensParent).gameObject;
					go.SetActive(true);
				}));
		}
	}

	public void SetAria(AreaMasterVO area) {
		_title.text = "新しいエリアが解放されました";

		_dispose = new List<System.IDisposable>();
		_dispose.Add(SceneLoader.Instance
			.LoadAssetBundleAsync
			(area.image_path,
			a => {
				_ariaIcon.texture = a as Texture2D;
				_ariaName.text = area.name;
				var go = GameObject.Instantiate(_ariaIcon.transform.parent, _contensParent).gameObject;
				go.SetActive(true);
			}));
	}

	public void Hide() {
		Close();
	}

	protected override void Dispose() {
		foreach (var item in _dispose) {
			if (item != null)
				item.Dispose();
		}
		base.Dispose();
	}
}

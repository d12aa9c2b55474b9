/*
 * Supplies a SkillIcon and forwards SetBy and IconSwap to it. The icon is either the one assigned
 * in the inspector or one built from App.prefabs.skillIcon on first access. Awake reads the
 * property so that the icon exists early.
 */
using UnityEngine;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Shared
{
	public class SkillIconCreator : MonoBehaviour
	{
		[SerializeField] private Transform _skillIconParent;
		[SerializeField] private bool _isShowLimitIcon;
		[SerializeField] private bool _isShowRarity = true;

		[Header("↓NULL OK")]

		[SerializeField] private SkillIcon _createdSkillIcon;

		private SkillIcon x_skillIcon;

		public SkillIcon skillIcon
		{
			get
			{
				if (x_skillIcon == null)
				{
					// An icon assigned in the inspector is used as it is, without the scaling or
					// SetParts applied below.
					if (_createdSkillIcon != null)
					{
						x_skillIcon = _createdSkillIcon;

						return x_skillIcon;
					}

					x_skillIcon = (Instantiate(App.prefabs.skillIcon)).GetComponent<SkillIcon>();
					x_skillIcon.transform.SetParent(_skillIconParent, false);
					var parentSize = _skillIconParent.GetRectTransform().sizeDelta;
					// Scales the instance to fill its parent: a 100 by 50 parent and a 200 by 200
					// prefab give a scale of 0.5 by 0.25.
					var scale = new Vector2(parentSize.x / x_skillIcon.GetRectTransform().sizeDelta.x, _skillIconParent.GetRectTransform().sizeDelta.y / x_skillIcon.GetRectTransform().sizeDelta.y);
					x_skillIcon.GetRectTransform().localScale = scale;
					x_skillIcon.SetParts(_isShowLimitIcon, _isShowRarity);
				}
				return x_skillIcon;
			}
		}

		public void Awake()
		{
			var skillIcon = this.skillIcon;
		}

		public void SetBy(ActiveAbilityMasterVO activeAbilityMasterVO)
		{
			skillIcon.SetBy(activeAbilityMasterVO);
		}

		public void IconSwap(bool isFrontLimit)
		{
			skillIcon.IconSwap(isFrontLimit);
		}
	}
}

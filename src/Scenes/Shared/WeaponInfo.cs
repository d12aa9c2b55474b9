/*
 * Shows a weapon's item icon and name. Either widget may be left unassigned and is then skipped,
 * and the flag runs the name through ToMinistry first.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;

using Jalriren.VO;
using Jalriren.Extensions;

namespace Scenes.Shared
{
    public class WeaponInfo : MonoBehaviour
    {
        [SerializeField] private ItemIconBase _icon;
        [SerializeField] private Text _nameText;

        public virtual void Set(WeaponMasterVO master, bool ministrySkillName = false)
        {
            if(_icon != null)
            {
                _icon.InitializeBase(master.itemMaster.code);
            }
            if(_nameText != null)
            {
                _nameText.text = ministrySkillName ? master.name.ToMinistry() : master.name;
            }
        }
    }
}

using Jalriren.VO;

namespace Scenes.ExpeditionMenu.Battle
{
	/// <summary>
	/// Buff kinds by what they do to a fighter on the battle field; each value is the kind code of
	/// ActiveAbilityEffectMasterVO.BuffKinds that the battle server sends for it.
	/// </summary>
	public enum BuffParam
	{
		// The fighter leaps off the field (飛翔) and comes back later.
		Escape = (int)ActiveAbilityEffectMasterVO.BuffKinds.Invisible,
	}
}

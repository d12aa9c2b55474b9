namespace Jalriren.VO
{
	/// <summary>
	/// Names of the voice master's kinds by the scene that plays them. Each value is the kind code
	/// of VoiceMasterVO.KIND_ENUM it stands for, so it compares directly with VoiceMasterVO.kind.
	/// </summary>
	public static class VoiceMasterTableManager
	{
		public enum KIND
		{
			// A unit's line in its room (the lobby).
			lobby = (int)VoiceMasterVO.KIND_ENUM.ROOM,
			// A unit's line when it is summoned (drawn).
			draw = (int)VoiceMasterVO.KIND_ENUM.SUMMON,
		}
	}
}

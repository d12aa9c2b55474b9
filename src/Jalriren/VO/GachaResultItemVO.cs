/*
 * Pairs an obtained item with its is_new flag.
 */
namespace Jalriren.VO
{
	/// <summary>
	/// ガチャ結果用に利用。APIと対応はないので注意
	/// </summary>
	public class GachaResultItemVO
	{
		public ItemVO itemVO;
		public bool is_new;
	}
}

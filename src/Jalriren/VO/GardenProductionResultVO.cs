/*
 * Garden production outcome held as kind, num and itemVO; the KIND_ statics name codes 1 to 3.
 */
namespace Jalriren.VO
{
	public class GardenProductionResultVO
	{
		public static int KIND_ITEM  = 1;
		public static int KIND_MONEY = 2;
		public static int KIND_SOUL  = 3;

		public int kind;
		public int num;
		public ItemVO itemVO;
	}
}

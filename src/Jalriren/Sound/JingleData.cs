/*
 * Jingle settings are exactly SEData's; this type only distinguishes them.
 */
using UnityEngine;

namespace Jalriren.Sound
{
	public class JingleData : SEData
	{
	}
}

/*
 * Describes one tip entry whose kind follows the Kind enum, and derives whether it has an image
 * and the image's asset-bundle path from image_name.
 */
using System;
using Jalriren.Core.AssetBundle;
using UnityEngine;

namespace Jalriren.VO{
	[Serializable]
	public class TipsMasterVO
	{
		public int code;
		public int kind;
		public string title;
		public string content;
		public string image_name;
		public int weight;

		public enum Kind
		{
			Default = 0,
			Defeated = 1,
		}

		/// <summary>
		/// A null or empty image_name yields string.Empty rather than the bare tips directory path.
		/// </summary>
		public string image_path {
			get {
				if (string.IsNullOrEmpty (image_name)) {
					return string.Empty;
				}
				return AssetBundlePaths.tips_path + image_name;
			}
		}

		public bool HasImage {
			get {
				return !string.IsNullOrEmpty (image_name);
			}
		}

		public TipsMasterVO() :
			base() {
		}
	}
}

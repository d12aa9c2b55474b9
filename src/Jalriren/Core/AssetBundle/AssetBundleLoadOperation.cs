/*
 * Wraps asynchronous bundle work as enumerators a Unity coroutine can yield on: MoveNext keeps the
 * coroutine waiting until IsDone is true, while Update tells a polling manager whether to keep the
 * operation. The download operation reads its done and error state through callbacks given at
 * construction.
 */
using System;

namespace Jalriren.Core.AssetBundle
{
	public abstract class AssetBundleLoadOperation : System.Collections.IEnumerator
	{
		public abstract bool Update ();

		public abstract bool IsDone ();

		#region Implements System.Collections.IEnumerator

		public object Current {
			get {
				return null;
			}
		}

		public bool MoveNext() {
			return !IsDone();
		}

		public void Reset() {
		}

		#endregion // Implements System.Collections.IEnumerator
	}

	public class AssetBundleDownloadOperation : AssetBundleLoadOperation
	{
		protected string m_AssetBundleName;
		protected Func<bool> m_IsDoneFunc;
		protected Func<bool> m_IsErrorFunc;

		#region Public Methods

		public AssetBundleDownloadOperation(string assetBundleName, Func<bool> IsDoneFunc, Func<bool> IsErrorFunc)
		{
			this.m_AssetBundleName = assetBundleName;
			this.m_IsDoneFunc = IsDoneFunc;
			this.m_IsErrorFunc = IsErrorFunc;
		}

		public string assetBundleName {
			get {
				return this.m_AssetBundleName;
			}
		}

		public override bool Update ()
		{
			// Returning false marks the operation finished, so a polling list can drop it.
			if (IsDone () || IsError ()) {
				return false;
			}
			return true;
		}

		public override bool IsDone() {
			return this.m_IsDoneFunc ();
		}

		public virtual bool IsError() {
			return this.m_IsErrorFunc ();
		}

		#endregion
	}

	/// <summary>
	/// Used when in AssetBundle simulation mode.
	/// </summary>
	public class AssetBundleDownloadOperationSimulation : AssetBundleDownloadOperation
	{
		/// <summary>
		/// The done callback is null, but IsDone and Update are both overridden below, so it is
		/// never invoked.
		/// </summary>
		public AssetBundleDownloadOperationSimulation(string assetBundleName)
			: base (assetBundleName, null, () => false)
		{
		}

		public override bool Update ()
		{
			return false;
		}

		public override bool IsDone ()
		{
			return true;
		}
	}
}

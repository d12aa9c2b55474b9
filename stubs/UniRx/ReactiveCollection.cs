// Stand-in for UniRx's ReactiveCollection<T>: a Collection<T> that reports its new Count to the
// observers of ObserveCountChanged after each add and remove, and after a clear that emptied it.
using System.Collections.ObjectModel;
using System.Reactive.Subjects;

namespace UniRx
{
	public class ReactiveCollection<T> : Collection<T>
	{
		Subject<int> countChanged;

		protected override void InsertItem(int index, T item) {
			base.InsertItem(index, item);
			countChanged?.OnNext(Count);
		}
		protected override void RemoveItem(int index) {
			base.RemoveItem(index);
			countChanged?.OnNext(Count);
		}
		protected override void ClearItems() {
			int before = Count;
			base.ClearItems();
			if (before > 0) countChanged?.OnNext(Count);
		}

		public ObservableStream<int> ObserveCountChanged() {
			return Observable.Stream(countChanged ??= new Subject<int>());
		}
	}
}

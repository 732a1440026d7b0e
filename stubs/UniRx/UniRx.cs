// Stand-in for UniRx: ReactiveProperty (emits its value on subscribe and on each change), Select
// and SubscribeToText, handing on to System.Reactive for the observable work.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using UnityEngine.UI;

namespace UniRx
{
	public class ReactiveProperty<T> : IObservable<T>
	{
		readonly BehaviorSubject<T> _subject;

		public ReactiveProperty() : this(default(T)) { }
		public ReactiveProperty(T initialValue) { _subject = new BehaviorSubject<T>(initialValue); }

		public T Value
		{
			get { return _subject.Value; }
			set { if (!EqualityComparer<T>.Default.Equals(_subject.Value, value)) _subject.OnNext(value); }
		}

		public IDisposable Subscribe(IObserver<T> observer) { return _subject.Subscribe(observer); }
	}

	public static class Observable
	{
		public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
		{
			return System.Reactive.Linq.Observable.Select(source, selector);
		}

		public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text)
		{
			return System.ObservableExtensions.Subscribe(source, value => text.text = value == null ? string.Empty : value.ToString());
		}
	}
}

namespace UniRx.Triggers
{
	// Imported by scripts that use none of its types.
	internal static class NamespaceOnly { }
}

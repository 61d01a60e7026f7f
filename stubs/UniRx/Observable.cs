// Stand-in for UniRx: the operators the game's scripts call, with UniRx's meaning. The Rx work itself is handed
// to System.Reactive; time and frames come from the engine stand-in's loop (timers count scaled game time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>One value after the due time of scaled game time, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Create<long>(observer =>
            Engine.Schedule(dueTime.TotalSeconds, () =>
            {
                observer.OnNext(0);
                observer.OnCompleted();
            }));

        public static IObservable<long> EveryUpdate() => Rx.Create<long>(observer =>
        {
            var disposed = false;
            Action tick = () =>
            {
                if (!disposed) observer.OnNext(Engine.frameCount);
            };
            // Each value is the engine's running frame count, unlike UniRx, whose EveryUpdate
            // counts up from 0 for each subscription.
            Engine.FrameUpdate += tick;
            return Disposable.Create(() =>
            {
                disposed = true;
                Engine.FrameUpdate -= tick;
            });
        });

        /// <summary>Runs the coroutine on the engine's loop, then sends one value and completes.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) => Rx.Create<Unit>(observer =>
        {
            var routine = Wrap(coroutine(), observer);
            Engine.StartCoroutine(routine, null);
            return Disposable.Create(() => Engine.StopCoroutine(routine));
        });

        private static IEnumerator Wrap(IEnumerator inner, IObserver<Unit> observer)
        {
            yield return inner;
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        public static IObservable<Unit> SelectMany<T>(this IObservable<T> source, Func<IEnumerator> coroutine) =>
            Rx.SelectMany(source, _ => FromCoroutine(coroutine));

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) =>
            Rx.Select(source, selector);

        /// <summary>The first value that matches, then completes; an observable, not a blocking call.</summary>
        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.FirstAsync(source, predicate);

        public static IObservable<TResult> CombineLatest<TLeft, TRight, TResult>(this IObservable<TLeft> left,
            IObservable<TRight> right, Func<TLeft, TRight, TResult> selector) => Rx.CombineLatest(left, right, selector);

        public static IObservable<T> Merge<T>(this IObservable<T> first, IObservable<T> second) => Rx.Merge(first, second);

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);

        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) =>
            Rx.TakeUntil(source, other);

        /// <summary>Each value and the completion arrive after the given scaled game time.</summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Create<T>(observer =>
        {
            var pending = new List<IDisposable>();
            var subscription = ObservableExtensions.Subscribe(source,
                value => pending.Add(Engine.Schedule(dueTime.TotalSeconds, () => observer.OnNext(value))),
                observer.OnError,
                () => pending.Add(Engine.Schedule(dueTime.TotalSeconds, observer.OnCompleted)));
            return Disposable.Create(() =>
            {
                subscription.Dispose();
                pending.ForEach(p => p.Dispose());
            });
        });

        /// <summary>Subscribes again on each completion, and stops when the source completes within its own subscribe.</summary>
        public static IObservable<T> RepeatSafe<T>(this IObservable<T> source) => Rx.Create<T>(observer =>
        {
            var current = new SerialDisposable();
            var disposed = false;

            void Run()
            {
                var subscribing = true;
                var completedAtOnce = false;
                var subscription = ObservableExtensions.Subscribe(source, observer.OnNext, observer.OnError, () =>
                {
                    if (subscribing) completedAtOnce = true;
                    else if (!disposed) Run();
                });
                subscribing = false;
                if (completedAtOnce) observer.OnCompleted();
                else current.Disposable = subscription;
            }

            Run();
            return Disposable.Create(() =>
            {
                disposed = true;
                current.Dispose();
            });
        });

        /// <summary>Subscribes again on each completion until the component's object is destroyed.</summary>
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, Component target) => Rx.Create<T>(observer =>
        {
            var current = new SerialDisposable();
            var disposed = false;

            void Run()
            {
                if (disposed || target == null)
                {
                    observer.OnCompleted();
                    return;
                }
                current.Disposable = ObservableExtensions.Subscribe(source, observer.OnNext, observer.OnError, Run);
            }

            Action stop = () =>
            {
                disposed = true;
                current.Dispose();
                observer.OnCompleted();
            };
            if (target != null) target.gameObject.Destroyed += stop;
            Run();
            return Disposable.Create(() =>
            {
                disposed = true;
                current.Dispose();
                if (target != null) target.gameObject.Destroyed -= stop;
            });
        });

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => ObservableExtensions.Subscribe(source, onNext);

        public static IDisposable Subscribe<T>(this IObservable<T> source) => ObservableExtensions.Subscribe(source, _ => { });

        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source)
        {
            // Subscribers get default(T) at once, even before the source sends anything, unlike
            // UniRx, whose property built from a source sends nothing until the source's first
            // value. It also keeps no handle on the source subscription, while UniRx's property
            // disposes it on Dispose.
            var property = new ReactiveProperty<T>();
            source.Subscribe(value => property.Value = value);
            return property;
        }

        public static ReactiveCommand ToReactiveCommand(this IObservable<bool> canExecuteSource, bool initialValue = true) =>
            new ReactiveCommand(canExecuteSource, initialValue);

        /// <summary>Keeps the button's interactable in step with CanExecute, and executes on each click.</summary>
        public static IDisposable BindTo(this ReactiveCommand<Unit> command, Button button)
        {
            var interactable = command.CanExecute.Subscribe(canExecute => button.interactable = canExecute);
            var clicks = button.OnClickAsObservable().Subscribe(_ => command.Execute(Unit.Default));
            return new CompositeDisposable(interactable, clicks);
        }

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text) => source.Subscribe(value => text.text = value.ToString());

        /// <summary>Disposed when the component's object is destroyed, at once if it already is.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null) disposable.Dispose();
            else if (component.gameObject != null) component.gameObject.Destroyed += disposable.Dispose;
            return disposable;
        }

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(observer =>
        {
            Action click = () => observer.OnNext(Unit.Default);
            button.Clicked += click;
            return Disposable.Create(() => button.Clicked -= click);
        });

        /// <summary>Sends the toggle's current value first, then each change.</summary>
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) => Rx.Create<bool>(observer =>
        {
            observer.OnNext(toggle.isOn);
            Action<bool> changed = observer.OnNext;
            toggle.ValueChanged += changed;
            return Disposable.Create(() => toggle.ValueChanged -= changed);
        });
    }
}

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        /// <summary>A value each frame while the object is active; completes when it is destroyed.</summary>
        public static IObservable<Unit> UpdateAsObservable(this Component component) => Rx.Create<Unit>(observer =>
        {
            var disposed = false;
            Action tick = () =>
            {
                if (!disposed && component.gameObject.activeInHierarchy) observer.OnNext(Unit.Default);
            };
            Action destroyed = () =>
            {
                disposed = true;
                Engine.FrameUpdate -= tick;
                observer.OnCompleted();
            };
            // Values come after every Update message of the frame, through the engine's per-frame
            // observers, not at this component's own place in the update order as UniRx's trigger
            // component would.
            Engine.FrameUpdate += tick;
            component.gameObject.Destroyed += destroyed;
            return Disposable.Create(() =>
            {
                disposed = true;
                Engine.FrameUpdate -= tick;
                component.gameObject.Destroyed -= destroyed;
            });
        });
    }
}

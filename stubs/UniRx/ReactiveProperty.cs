// Stand-in for UniRx: the reactive values and commands the game's scripts use, written from their callers.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;

namespace UniRx
{
    /// <summary>
    /// Keeps each property's and command's subscribers in plain lists and sends to a copy, so a
    /// subscriber may unsubscribe during a send. Nothing here ever completes its observers.
    /// </summary>
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default => default;

        public bool Equals(Unit other) => true;

        public override bool Equals(object obj) => obj is Unit;

        public override int GetHashCode() => 0;

        public override string ToString() => "()";
    }

    /// <summary>Disposables released together: Clear disposes the ones held and goes on taking new ones; after
    /// Dispose, each one added is disposed at once.</summary>
    public sealed class CompositeDisposable : IDisposable
    {
        private readonly List<IDisposable> disposables;
        private bool disposed;

        public CompositeDisposable(params IDisposable[] disposables) => this.disposables = new List<IDisposable>(disposables);

        public void Add(IDisposable item)
        {
            if (disposed) item.Dispose();
            else disposables.Add(item);
        }

        public void Clear()
        {
            var held = disposables.ToArray();
            disposables.Clear();
            foreach (var disposable in held) disposable.Dispose();
        }

        public void Dispose()
        {
            disposed = true;
            Clear();
        }
    }

    /// <summary>Sends its value to each new subscriber, and later only changes.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        private T value;

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue) => value = initialValue;

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                foreach (var observer in observers.ToArray()) observer.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(value);
            return Disposable.Create(() => observers.Remove(observer));
        }

        public override string ToString() => value == null ? "null" : value.ToString();
    }

    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty()
        {
        }

        public IntReactiveProperty(int initialValue) : base(initialValue)
        {
        }
    }

    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty()
        {
        }

        public BoolReactiveProperty(bool initialValue) : base(initialValue)
        {
        }
    }

    /// <summary>Sends each executed parameter to its subscribers while CanExecute is true.</summary>
    public class ReactiveCommand<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public ReactiveCommand() : this(null, true)
        {
        }

        internal ReactiveCommand(IObservable<bool> canExecuteSource, bool initialValue)
        {
            CanExecute = new ReactiveProperty<bool>(initialValue);
            canExecuteSource?.Subscribe(value => CanExecute.Value = value);
        }

        /// <summary>
        /// CanExecute is writable here, where UniRx exposes it read-only, and the source it follows
        /// stays subscribed, since this command has no Dispose.
        /// </summary>
        public ReactiveProperty<bool> CanExecute { get; }

        public bool Execute(T parameter)
        {
            if (!CanExecute.Value) return false;
            foreach (var observer in observers.ToArray()) observer.OnNext(parameter);
            return true;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return Disposable.Create(() => observers.Remove(observer));
        }
    }

    public class ReactiveCommand : ReactiveCommand<Unit>
    {
        public ReactiveCommand()
        {
        }

        internal ReactiveCommand(IObservable<bool> canExecuteSource, bool initialValue) : base(canExecuteSource, initialValue)
        {
        }
    }
}

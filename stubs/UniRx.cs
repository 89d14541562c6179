// Stand-in for the UniRx library: an observable interface and a Subject that passes OnNext values to its subscribers.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(Action<T> onNext);
    }

    public class Subject<T> : IObservable<T>
    {
        private readonly List<Action<T>> subscribers = new List<Action<T>>();

        public void OnNext(T value)
        {
            foreach (Action<T> s in subscribers.ToArray()) s(value);
        }

        public IDisposable Subscribe(Action<T> onNext)
        {
            subscribers.Add(onNext);
            return new Subscription(() => subscribers.Remove(onNext));
        }

        private class Subscription : IDisposable
        {
            private Action dispose;
            public Subscription(Action dispose) { this.dispose = dispose; }
            public void Dispose() { dispose?.Invoke(); dispose = null; }
        }
    }
}

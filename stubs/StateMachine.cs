// Stand-in for the MonsterLove StateMachine library: an enum state machine that calls the component's {State}_Enter.
using System;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> where T : struct, Enum
    {
        private readonly MonoBehaviour component;
        private bool entered;

        public T State { get; private set; }
        public T LastState { get; private set; }
        public event Action<T> Changed;

        private StateMachine(MonoBehaviour component) { this.component = component; }

        public static StateMachine<T> Initialize(MonoBehaviour component) => new StateMachine<T>(component);

        public void ChangeState(T newState)
        {
            if (entered && State.Equals(newState)) return;
            entered = true;
            LastState = State;
            State = newState;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = component.GetType(); t != null; t = t.BaseType)
            {
                // Only the new state's _Enter runs; MonsterLove also calls the old state's _Exit
                // and the current state's _Update each frame, which this stub never does.
                MethodInfo m = t.GetMethod(newState + "_Enter", flags, null, Type.EmptyTypes, null);
                if (m != null) { m.Invoke(component, null); break; }
            }
            Changed?.Invoke(newState);
        }
    }
}

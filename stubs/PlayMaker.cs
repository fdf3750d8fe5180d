// Stand-in for PlayMaker (PlayMakerFSM, HutongGames.PlayMaker): the state graphs are scene content
// and do not run here; an FSM records the events it is sent and holds its named variables.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public Fsm Fsm = new Fsm();
}

namespace HutongGames.PlayMaker
{
    public class Fsm : ICopied
    {
        public FsmVariables Variables { get; private set; } = new FsmVariables();

        /// <summary>The events sent so far, oldest first.</summary>
        public List<string> events { get; private set; } = new List<string>();

        public string LastEvent => events.Count > 0 ? events[events.Count - 1] : null;

        public void Event(string fsmEventName) => events.Add(fsmEventName);

        object ICopied.Copy() => new Fsm { Variables = Variables.Copy(), events = new List<string>(events) };
    }

    /// <summary>Variables are made the first time they are looked up.</summary>
    public class FsmVariables
    {
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();

        private T Find<T>(string name) where T : new()
        {
            if (!_variables.TryGetValue(name, out object variable))
            {
                _variables[name] = variable = new T();
            }
            return (T)variable;
        }

        public FsmBool FindFsmBool(string name) => Find<FsmBool>(name);
        public FsmFloat FindFsmFloat(string name) => Find<FsmFloat>(name);
        public FsmVector3 FindFsmVector3(string name) => Find<FsmVector3>(name);

        internal FsmVariables Copy()
        {
            FsmVariables copy = new FsmVariables();
            foreach (KeyValuePair<string, object> pair in _variables)
            {
                copy._variables[pair.Key] = pair.Value switch
                {
                    FsmBool b => new FsmBool { Value = b.Value },
                    FsmFloat f => new FsmFloat { Value = f.Value },
                    FsmVector3 v => new FsmVector3 { Value = v.Value },
                    _ => pair.Value,
                };
            }
            return copy;
        }
    }

    public class FsmBool
    {
        public bool Value { get; set; }
    }

    public class FsmFloat
    {
        public float Value { get; set; }
    }

    public class FsmVector3
    {
        public Vector3 Value { get; set; }
    }
}

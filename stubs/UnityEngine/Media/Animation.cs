// Stand-in for Unity's Animator (no engine here): a plain data holder keeping the triggers set and its speed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        public float speed = 1;
        public void SetTrigger(string name) => triggers.Add(name);
    }
}

// Stand-in for Unity's Animator (no engine here): a plain data holder keeping its speed and the last trigger set.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string trigger;
        public float speed = 1;
        public void SetTrigger(string name) => trigger = name;
    }
}

// Stand-in for Unity's Animator (no engine here): keeps its speed. No clips play; the event a clip
// would fire is scene data (clipEvents: the trigger that plays the clip, the message), sent to the object on the next frame.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1;
        public (string trigger, string message)[] clipEvents = { };

        public void SetTrigger(string name)
        {
            foreach (var e in clipEvents)
                if (e.trigger == name)
                    Engine.Post(() => { if (this) SendMessage(e.message, SendMessageOptions.DontRequireReceiver); });
        }
    }
}

// Stand-in for Unity's UI controls and UnityEvent (no engine here): plain data holders; Button.onClick runs its listeners.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void RemoveListener(UnityAction a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float val;
        /// <summary>
        /// Setting the value only clamps it to 0..1 and raises no change event, whereas Unity's
        /// Slider clamps to its min and max and invokes onValueChanged.
        /// </summary>
        public float value { get => val; set => val = Mathf.Clamp01(value); }
    }

    public class Scrollbar : Selectable
    {
        float val, barSize = 0.2f;
        public float value { get => val; set => val = Mathf.Clamp01(value); }
        public float size { get => barSize; set => barSize = Mathf.Clamp01(value); }
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition, verticalNormalizedPosition = 1;
    }

    public class InputField : Selectable
    {
        public string text = "";
        public bool isFocused;
    }
}

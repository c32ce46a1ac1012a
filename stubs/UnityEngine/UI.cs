// Stand-in for the Unity engine's UI (UnityEngine.UI) and events (UnityEngine.Events): they keep their state.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => new List<UnityAction>(listeners).ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    /// <summary>The host presses a button through Host.Press, which invokes onClick.</summary>
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Behaviour
    {
        float current;
        public float maxValue = 1;
        public float value { get => current; set => current = Mathf.Clamp(value, 0, maxValue); }
    }
}

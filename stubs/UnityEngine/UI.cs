// Stand-in for the Unity engine's UI (UnityEngine.UI) and events: graphics, texts, images, buttons, input fields, canvas groups.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        /// <summary>
        /// Only stored: nothing under the group is faded, unlike Unity, where alpha dims every
        /// child graphic.
        /// </summary>
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}

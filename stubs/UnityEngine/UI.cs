// Stand-in for the Unity engine: the UI components the game's panels and buttons use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (var call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        /// <summary>Where it stands on the screen, in pixels; empty for nothing that takes a pointer.</summary>
        public Rect screenRect;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click: nothing happens on a button that can't be pressed or isn't active.</summary>
        public bool Press()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            try
            {
                onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }
    }

    public class Slider : Selectable { }

    public class GridLayoutGroup : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void OnEnable() => current = this;

        /// <summary>True when the pointer's touch lies on an active UI graphic.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.fingerId != pointerId) continue;
                return Engine.objects.Any(go => go.components.OfType<UI.Graphic>().Any(g => g.isActiveAndEnabled && g.screenRect.Contains(t.position)));
            }
            return false;
        }
    }
}

// Stand-in for the engine's UI (UnityEngine.UI), event system, scene manager and assertions: the
// components keep what the scripts set and read; nothing is drawn or laid out.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // The click listeners; a listener made from a method of a component inside a prefab is
        // bound to the copy's component when the prefab is instantiated.
        public class ButtonClickedEvent
        {
            List<Action> calls = new List<Action>();

            public void AddListener(Action call) { calls.Add(call); }
            public void Invoke() { foreach (Action call in calls.ToArray()) call(); }
        }
    }

    public class Slider : Behaviour
    {
        float valueField;
        public float maxValue = 1f;

        public float value { get { return valueField; } set { valueField = Math.Max(0f, Math.Min(maxValue, value)); } }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize, spacing;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }

        // True while the host's pointer is on a button.
        public bool IsPointerOverGameObject(int pointerId) { return Input.overUI; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene { }

    // A load takes effect at the end of the frame. Only Single mode is played.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Host.RequestScene(sceneBuildIndex); }
        public static void LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { Host.RequestScene(sceneBuildIndex); }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}

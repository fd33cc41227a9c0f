// Stand-in for the Unity engine: the UI components (UnityEngine.UI), renderers, colliders,
// animations and the drag event of UnityEngine.EventSystems that the game uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Canvas : Behaviour { public float scaleFactor = 1f; }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Renderer : Behaviour { }
    public class Collider : Behaviour { }

    public class Animation : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// Only sets isPlaying and logs, and no clip runs; unlike Unity, isPlaying stays true,
        /// since nothing here clears it.
        /// </summary>
        public bool Play()
        {
            isPlaying = true;
            Debug.Log("Animation " + gameObject.name + " plays");
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Sprite sprite; }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class InputField : Behaviour { public string text = ""; }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new();

        public class ButtonClickedEvent
        {
            private readonly List<Action> calls = new();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke() { foreach (Action call in calls.ToArray()) call(); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

// Stand-in for the Unity engine: sprites, renderers, cameras, animators and 2D physics.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Vector2 pivot;
        public float pixelsPerUnit = 16;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera current { get; internal set; }

        /// <summary>
        /// This returns the first enabled camera on an active object, in registration order, unlike
        /// Unity, which looks for a camera tagged MainCamera.
        /// </summary>
        public static Camera main =>
            Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        private float HalfWidth => orthographicSize * Screen.width / Screen.height;

        /// <summary>
        /// The camera counts as orthographic and unrotated here, with z a plain difference, unlike
        /// Unity, which applies its rotation and projection.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * HalfWidth) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * HalfWidth, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);

        /// <summary>The world cells in view: left and bottom cell, and how many across and up.</summary>
        public (int x, int y, int columns, int rows) Cells()
        {
            Vector3 c = transform.position;
            int columns = (int)(2 * HalfWidth), rows = (int)(2 * orthographicSize);
            return (Mathf.RoundToInt(c.x - HalfWidth + 0.5f), Mathf.RoundToInt(c.y - orthographicSize + 0.5f), columns, rows);
        }

        internal bool Sees(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            float mx = 0.5f / (2 * HalfWidth), my = 0.5f / (2 * orthographicSize);
            return v.x >= -mx && v.x <= 1 + mx && v.y >= -my && v.y <= 1 + my;
        }
    }

    /// <summary>The pixel-perfect camera component, read by PixelSnap.</summary>
    public class PixelPerfectCamera : Behaviour
    {
        public bool retroSnap;
        public float assetsPixelsPerUnit = 16;
    }

    /// <summary>
    /// What an animator controller would give: the sprite shown for a parameter's value, and for an
    /// effect a clip length with the method its end event calls.
    /// </summary>
    public class RuntimeAnimatorController
    {
        public string spriteParameter;
        public Func<int, Sprite> spriteFor;
        public float clipLength;
        public string endEvent;
    }

    public class Animator : Behaviour
    {
        private readonly System.Collections.Generic.Dictionary<string, int> parameters = new System.Collections.Generic.Dictionary<string, int>();
        private RuntimeAnimatorController controller;
        private float clipTime;
        private bool playing = true;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                controller = value;
                ShowSprite();
            }
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
            ShowSprite();
        }

        public void SetBool(string name, bool value) => SetInteger(name, value ? 1 : 0);

        public int GetInteger(string name) => parameters.TryGetValue(name, out int v) ? v : 0;

        private void ShowSprite()
        {
            var r = GetComponent<SpriteRenderer>();
            if (controller?.spriteFor != null && r != null) r.sprite = controller.spriteFor(GetInteger(controller.spriteParameter));
        }

        /// <summary>Advances the clip; at its end the end event's method is called on the object's scripts.</summary>
        public void Update(float deltaTime)
        {
            if (!playing || controller == null || controller.clipLength <= 0) return;
            clipTime += deltaTime;
            if (clipTime >= controller.clipLength)
            {
                playing = false;
                if (controller.endEvent != null) Engine.SendToAll(gameObject, controller.endEvent);
            }
        }

        public void StopPlayback() => playing = false;
    }

    public class Collider2D : Behaviour { }

    /// <summary>A 1 x 1 box around its object's position.</summary>
    public class BoxCollider2D : Collider2D { }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (var go in Engine.objects)
            {
                var box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.isActiveAndEnabled) continue;
                Vector3 p = go.transform.position;
                if (Math.Abs(point.x - p.x) <= 0.5f && Math.Abs(point.y - p.y) <= 0.5f) return box;
            }
            return null;
        }
    }
}

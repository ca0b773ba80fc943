// Stand-in for Unity's built-in components (Rigidbody2D, colliders, renderers, ParticleSystem,
// Camera) and UnityEngine.UI's Text and Image: data only; Engine.cs moves, collides and shows them.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A body here moves only by its velocity. Unity's Rigidbody2D also falls under gravity
    /// (gravityScale 1 by default) and resolves collisions.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Vector2 position => transform.position;
    }

    public class Collider2D : Component
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Renderer : Component
    {
        [System.NonSerialized] internal bool isVisible;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    // No particles are drawn; the modules write through to their system, as in Unity.
    public class ParticleSystem : Component
    {
        Color startColor = Color.white;
        bool emitting = true;

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor
            {
                set => system.startColor = value;
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get => system.emitting;
                set => system.emitting = value;
            }
        }
    }

    // Orthographic, looking down the z axis.
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// This takes the first active object with a Camera; Unity's Camera.main takes the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        internal bool Sees(Vector3 p)
        {
            Vector3 c = transform.position;
            return System.Math.Abs(p.x - c.x) <= HalfWidth && System.Math.Abs(p.y - c.y) <= orthographicSize;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
        public Color color = Color.white;
    }
}

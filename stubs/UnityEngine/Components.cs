// Stand-in for Unity's built-in components (UnityEngine): Camera, AudioSource, ParticleSystem, Renderer, SpriteRenderer, colliders; they hold their state, nothing is drawn or played.
using System;

namespace UnityEngine
{
    // An orthographic camera: the screen (Screen.width x Screen.height pixels, origin bottom-left) shows
    // 2 * orthographicSize world units vertically around the camera's position.
    public class Camera : Behaviour
    {
        public float orthographicSize = 1f;
        public bool orthographic = true;
        public float depth;

        public static Camera main
        {
            get
            {
                foreach (Object o in UnityPlayer.FindAll(typeof(Camera)))
                    if (((Camera)o).CompareTag("MainCamera"))
                        return (Camera)o;
                return (Camera)Object.FindObjectOfType(typeof(Camera));
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * k, c.y + (position.y - Screen.height / 2f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - c.x) / k + Screen.width / 2f, (position.y - c.y) / k + Screen.height / 2f, position.z - c.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public float time;
        bool m_playing;

        public bool isPlaying { get { return m_playing; } }

        public void Play() { m_playing = clip != null; }
        public void Stop() { m_playing = false; time = 0f; }
        public void Pause() { m_playing = false; }
    }

    public class ParticleSystem : Component
    {
        bool m_playing = true;

        public bool isPlaying { get { return m_playing; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_playing = true;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                    p.m_playing = true;
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            m_playing = false;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                    p.m_playing = false;
        }

    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // World bounds: the box moved to the transform's position and scaled by its scale.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}

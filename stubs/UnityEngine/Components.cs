// Stand-in for Unity's built-in components (UnityEngine): Camera, AudioSource, ParticleSystem, Renderer, SpriteRenderer, BoxCollider; they hold their state, nothing is drawn or played.
using System;

namespace UnityEngine
{
    // An orthographic camera: the screen (Screen.width x Screen.height pixels, origin bottom-left) shows
    // 2 * orthographicSize world units vertically around the camera's position.
    public class Camera : Behaviour
    {
        public float orthographicSize = 1f;
        public float depth;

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
        public float time;
        bool m_playing;

        public bool isPlaying { get { return m_playing; } }

        public void Play() { m_playing = clip != null; }
        public void Stop() { m_playing = false; time = 0f; }
    }

    // Nothing is drawn and nobody asks whether it plays, so Play and Stop have nothing to change.
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // World bounds: the box moved to the transform's position and scaled by its scale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
            }
        }
    }

    // What a 2D collision hands to OnCollisionEnter2D: the object hit (nothing collides here).
    public class Collision2D
    {
        public GameObject gameObject;
    }
}

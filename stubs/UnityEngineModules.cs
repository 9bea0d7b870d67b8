// Stand-in for the Unity engine's input, camera, physics, audio, microphone, animation and particle
// modules (namespace UnityEngine). Nothing reaches a screen, a speaker or a device: the state that the
// scripts read and set is what counts. The host sets the touches and feeds the microphone.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>Set by the host for the next frame.</summary>
        public static Touch[] touches = new Touch[0];
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public static class Physics
    {
        /// <summary>The nearest active sphere collider that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            // Only sphere colliders are tested here, with no layer mask, whereas Unity's Raycast
            // meets colliders of every shape.
            foreach (SphereCollider c in EngineHost.Live<SphereCollider>())
            {
                Vector3 toCenter = c.transform.position - ray.origin;
                float along = Vector3.Dot(toCenter, ray.direction);
                float apart = Vector3.Dot(toCenter, toCenter) - along * along;
                if (along < 0f || apart > c.radius * c.radius)
                    continue;
                float distance = along - (float)Math.Sqrt(c.radius * c.radius - apart);
                if (distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }

    /// <summary>A perspective camera looking along +z from its position.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => EngineHost.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            // The direction stays in world axes, so the camera's rotation is ignored, unlike
            // Unity, which turns the ray with the camera.
            return new Ray(transform.position, new Vector3((pos.x / Screen.width * 2f - 1f) * h * aspect, (pos.y / Screen.height * 2f - 1f) * h, 1f));
        }
    }

    public class AudioClip : Object
    {
        public int samples;
        public int frequency;
        float[] data;

        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };

        public bool GetData(float[] values, int offsetSamples)
        {
            for (int i = 0; i < values.Length; i++)
                values[i] = data == null ? 0f : data[(offsetSamples + i) % samples];
            return true;
        }

        public bool SetData(float[] values, int offsetSamples)
        {
            data = data ?? new float[samples];
            for (int i = 0; i < values.Length; i++)
                data[(offsetSamples + i) % samples] = values[i];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool ignoreListenerPause;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend = 1f;
        public float time;
        float delay;

        /// <summary>Stand-in only: the clips that PlayOneShot played, oldest first.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            isPlaying = clip != null;
            time = 0f;
            this.delay = delay;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);

        /// <summary>Playback moves at the source's pitch, and wraps when looping.</summary>
        internal void Advance(float seconds)
        {
            if (!isPlaying)
                return;
            if (delay > 0f)
            {
                delay -= seconds;
                return;
            }
            time += seconds * pitch;
            if (time >= clip.length)
            {
                if (loop)
                    time %= clip.length;
                else
                    Stop();
            }
        }
    }

    public class AudioReverbFilter : Behaviour
    {
        public float room;
    }

    public class AudioDistortionFilter : Behaviour
    {
        public float distortionLevel = 0.5f;
    }

    /// <summary>One device: its recording clip is filled by the host, as a phone's microphone would.</summary>
    public static class Microphone
    {
        static AudioClip recording;
        static int position;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            position = 0;
            return recording;
        }

        public static void End(string deviceName) => recording = null;
        public static int GetPosition(string deviceName) => position;

        /// <summary>Stand-in only: what the device hears next.</summary>
        public static void Record(float[] values)
        {
            if (recording == null)
                return;
            recording.SetData(values, position);
            // The write position wraps even when Start was given loop false, unlike Unity, which
            // stops a non-looping recording at the end of its clip.
            position = (position + values.Length) % recording.samples;
        }
    }

    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();
        /// <summary>
        /// A trigger stays set until ResetTrigger, unlike Unity, where a transition that uses a
        /// trigger also clears it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
    }

    public class ParticleSystem : Component
    {
        public float time;

        public void Simulate(float t, bool withChildren, bool restart)
        {
            // withChildren is ignored and only this system's time moves, whereas Unity also
            // simulates child systems when it is true.
            time = (restart ? 0f : time) + t;
        }
    }

    public class ParticleSystemRenderer : Component
    {
        public int sortingOrder;
    }
}

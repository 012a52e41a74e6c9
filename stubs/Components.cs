// Stand-in for the Unity engine (not the real engine): the engine's own components - Component,
// Behaviour, Transform (world position = parent's position + local one), Renderer and Material,
// TextMesh, AudioSource / AudioClip (state only, no sound), Camera (orthographic screen/world mapping),
// ParticleAnimator - and the RequireComponent attribute. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public Renderer renderer
        {
            get { return owner.renderer; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                var behaviour = this as MonoBehaviour;
                if (behaviour != null && behaviour.awoken && Player.IsLive(behaviour))
                    Messages.Send(behaviour, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    /// <summary>Position is the parent's position plus the local one; parents' rotation and scale are not applied.</summary>
    public sealed class Transform : Component
    {
        private Vector3 _localPosition;
        private Vector3 _euler;
        private Vector3 _localScale = Vector3.one;
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(Wrap(_euler.x), Wrap(_euler.y), Wrap(_euler.z)); }
            set { _euler = value; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(_euler); }
            set { _euler = value.eulerAngles; }
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                Attach(value);
                position = world;
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        // Re-parents keeping the local values.
        internal void Attach(Transform newParent)
        {
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = newParent;
            if (newParent != null)
                newParent._children.Add(this);
        }

        internal void CopyLocal(Transform source)
        {
            _localPosition = source._localPosition;
            _euler = source._euler;
            _localScale = source._localScale;
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0 ? angle + 360f : angle;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material()
        {
        }

        public Material(Material source)
        {
            // This copies only name, color and mainTexture, unlike Unity, which copies the shader
            // and every property.
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    /// <summary>enabled is what "visible" means.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        private bool _ownMaterial;

        /// <summary>This renderer's own copy of sharedMaterial, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    _ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _ownMaterial = true;
            }
        }
    }

    [RequireComponent(typeof(Renderer))]
    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Keeps clip, volume, loop and whether it plays; no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Pause()
        {
            _playing = false;
        }

        /// <summary>
        /// This does nothing, unlike Unity, which plays the given clip once.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[5];
    }

    /// <summary>world = camera position + (screen point - screen centre) * (2 * orthographicSize / Screen.height).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;

        /// <summary>The camera of the active object named "Main Camera".</summary>
        public static Camera main
        {
            get
            {
                // The camera is found by object name here, unlike Unity, which returns the first
                // enabled camera tagged MainCamera.
                var go = GameObject.Find("Main Camera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        /// <summary>
        /// The orthographic flag is never read, so a camera with it set to false still maps points
        /// this way; Unity projects such a camera in perspective.
        /// </summary>
        private float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            var k = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * k, c.y + (position.y - Screen.height / 2f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            var k = UnitsPerPixel;
            return new Vector3((position.x - c.x) / k + Screen.width / 2f, (position.y - c.y) / k + Screen.height / 2f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray always points along world +z, whatever the camera's rotation, unlike Unity,
            // which casts it along the camera's view direction.
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), Vector3.forward);
        }
    }
}

// Stand-in for Unity's built-in components the game uses: Camera, Renderer and Material, Rigidbody,
// AudioSource, Sprite, AudioClip, Canvas, CanvasGroup and RectTransformUtility. There is no
// renderer, sound or physics engine: they keep their values and do no drawing or playing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.Find<Camera>(false).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public bool CompareTag(string value) => gameObject.CompareTag(value);
    }

    public class Material
    {
        readonly Dictionary<int, float> floats = new();
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0;
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new();
        public static int PropertyToID(string name) => ids.TryGetValue(name, out int id) ? id : ids[name] = ids.Count + 1;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;

        /// <summary>Torque in local axes; as an acceleration it changes the spin by torque per second.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            Vector3 worldTorque = transform.rotation * torque;
            angularVelocity += mode == ForceMode.Acceleration || mode == ForceMode.Force ? worldTorque * Time.deltaTime : worldTorque;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity * (maxAngularVelocity / angularVelocity.magnitude);
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
        public float scaleFactor = 1;

        /// <summary>No layout is computed, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases() { }

        /// <summary>A root overlay canvas covers the screen, one unit a pixel.</summary>
        internal override void Attached()
        {
            if (transform.parent != null || renderMode != RenderMode.ScreenSpaceOverlay) return;
            var rect = (RectTransform)transform;
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera (an overlay canvas) screen and world share x and y; no projection is done.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
    }
}

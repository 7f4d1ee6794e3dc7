// Stand-in for the game engine's rendering, sound and UI components (UnityEngine, UnityEngine.UI,
// UnityEngine.EventSystems): they hold their values and draw or sound nothing.
using System.Linq;

namespace UnityEngine
{
    /// <summary>A blank placeholder picture with a name.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        /// <summary>
        /// Unlike Unity's Camera.main, this ignores whether the camera is enabled.
        /// </summary>
        public static Camera main =>
            Engine.Objects.Where(o => o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Stays true once Play is called; in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : MonoBehaviour { }

    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; }
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";

        public void ActivateInputField() { }
    }

    public class GridLayoutGroup : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

// Stand-in for the Unity engine's UI, events and scene manager: not Unity's code. A plain
// replacement written from this project's callers; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using Stubs;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
        public bool resizeTextForBestFit;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    /// <summary>
    /// The host clicks it; a click on a button that is not interactable does nothing.
    /// </summary>
    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { listeners.ToList().ForEach(call => call()); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// LoadScene takes effect at the end of the frame, with the builder the host registered.
    /// </summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Host.activeScene; }
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>
    /// Only named in a using; a namespace needs a type to exist in an assembly.
    /// </summary>
    static class Namespace { }
}

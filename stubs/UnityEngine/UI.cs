// Stand-in for Unity's UI and event system: the widgets hold their text and values; the host's
// input reaches buttons through `click`, so the pointer is never over the UI.
namespace UnityEngine.UI
{
    /// <summary>
    /// Widgets only hold values: nothing is drawn, and changing a value raises no onValueChanged
    /// event as Unity's widgets would.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Dropdown : Selectable
    {
        public int value;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        void OnEnable()
        {
            current = this;
        }

        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, System.Collections.Generic.IDictionary<string, object> eventData)
        {
            System.Console.WriteLine($"[Analytics] {customEventName} {string.Join(", ", System.Linq.Enumerable.Select(eventData, p => p.Key + "=" + p.Value))}");
        }
    }
}

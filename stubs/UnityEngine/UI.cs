// Stand-in for the Unity engine's UI packages (UnityEngine.UI, UnityEngine.Events, TMPro): the
// fields and events the scripts use, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }

    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        /// <summary>
        /// Nothing here raises onClick on input, unlike Unity's Button, which invokes it when
        /// clicked.
        /// </summary>
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1 }

    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
        public FontStyles fontStyle;
    }
}

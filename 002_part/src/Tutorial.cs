using System.Collections.Generic;

namespace tutorial
{
    /// <summary>
    /// One shared instance of T.
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static T s_instance;

        public static T Get()
        {
            if (s_instance == null)
            {
                s_instance = new T();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Something the guide waits for.
    /// </summary>
    public class TutorialEvent
    {
    }

    /// <summary>
    /// A task item became claimable; carries the item's button.
    /// </summary>
    public class MissionFinish : TutorialEvent
    {
        public UIEventListener Button { get; private set; }

        public MissionFinish(UIEventListener button)
        {
            Button = button;
        }
    }

    /// <summary>
    /// Keeps the buttons the guide may point at, by key, and the events sent to it.
    /// </summary>
    public class TutorialManager
    {
        private Dictionary<string, UIEventListener> _buttons = new Dictionary<string, UIEventListener>();
        private List<TutorialEvent> _events = new List<TutorialEvent>();

        public void RegistUIButton(UIEventListener button, string key)
        {
            _buttons[key] = button;
        }

        public void SendEvent(TutorialEvent evt)
        {
            _events.Add(evt);
        }

        public void Clear()
        {
            _buttons.Clear();
            _events.Clear();
        }
    }
}

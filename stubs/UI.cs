// Stand-in for Unity's UI (UnityEngine.UI): the host wires onClick and onValueChanged as a scene file would.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour { }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Toggle : Behaviour
    {
        bool on;
        public Action<bool> onValueChanged;

        // As in Unity, a change made by code calls the handler too.
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                onValueChanged?.Invoke(value);
            }
        }
    }

    public class Button : Behaviour
    {
        public Action onClick;
        public void Select() { }
    }
}

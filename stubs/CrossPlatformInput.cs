// Stand-in for Unity's CrossPlatformInput (Standard Assets): the virtual axes and the touch pad that
// turns a drag on it into the "Mouse X" and "Mouse Y" axes while it is enabled.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0f;
        public static void SetAxis(string name, float value) => axes[name] = value;
    }

    public class TouchPad : MonoBehaviour
    {
        public string horizontalAxisName = "Mouse X";
        public string verticalAxisName = "Mouse Y";
        Vector2 drag;

        /// <summary>The host's pointer drag on the pad, in pixels; it moves the axes for the next frame.</summary>
        public void OnDrag(Vector2 delta)
        {
            if (enabled && gameObject.activeInHierarchy)
                drag += delta;
        }

        void Update()
        {
            CrossPlatformInputManager.SetAxis(horizontalAxisName, drag.x);
            CrossPlatformInputManager.SetAxis(verticalAxisName, drag.y);
            drag = default;
        }

        void OnDisable()
        {
            drag = default;
            Update();
        }
    }
}

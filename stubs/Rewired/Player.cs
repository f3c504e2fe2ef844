// Stand-in for Rewired.Player and its controller maps (outside add-on, not rebuilt): see README.md.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard
    }

    /// <summary>
    /// One input player. A press made with ReInput.Press is seen by every GetButtonDown reader
    /// during exactly one frame: the first frame that starts after the press.
    /// </summary>
    public sealed class Player
    {
        public readonly int id;
        public readonly ControllerHelper controllers = new ControllerHelper();
        private readonly Dictionary<string, int> buttonDownFrame = new Dictionary<string, int>();
        private readonly Dictionary<string, float> axisValues = new Dictionary<string, float>();

        internal Player(int id)
        {
            this.id = id;
        }

        public bool GetButtonDown(string actionName)
        {
            int frame;
            return buttonDownFrame.TryGetValue(actionName, out frame) && frame == Time.frameCount;
        }

        public float GetAxis(string actionName)
        {
            float value;
            return axisValues.TryGetValue(actionName, out value) ? value : 0f;
        }

        internal void Press(string actionName)
        {
            buttonDownFrame[actionName] = Time.frameCount + 1;
        }

        internal void SetAxis(string actionName, float value)
        {
            axisValues[actionName] = value;
        }

        internal void ResetState()
        {
            buttonDownFrame.Clear();
            axisValues.Clear();
            controllers.maps.Clear();
        }

        public sealed class ControllerHelper
        {
            public readonly MapHelper maps = new MapHelper();
        }

        public sealed class MapHelper
        {
            private readonly Dictionary<string, ControllerMap> mapsByKey = new Dictionary<string, ControllerMap>();

            /// <summary>The map of one controller and layout, created enabled on first use.</summary>
            public ControllerMap GetMap(ControllerType controllerType, int controllerId, int mapId)
            {
                string key = controllerType + "/" + controllerId + "/" + mapId;
                ControllerMap map;
                if (!mapsByKey.TryGetValue(key, out map))
                {
                    map = new ControllerMap();
                    mapsByKey[key] = map;
                }
                return map;
            }

            internal void Clear()
            {
                mapsByKey.Clear();
            }
        }
    }

    public sealed class ControllerMap
    {
        public bool enabled = true;
    }
}

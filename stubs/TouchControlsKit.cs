// Stand-in for TouchControlsKit's joystick, not the real library: it only holds its settings;
// the host feeds the stick's moves to the runner.
using UnityEngine;
using UnityEngine.UI;

namespace TouchControlsKit
{
    public class TCKJoystick : MonoBehaviour
    {
        public bool IsStatic;
        public Image joystickBackgroundImage;
    }
}

// Stands in for the Standard Assets image effect MotionBlur: a component that is only switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour
    {
    }
}

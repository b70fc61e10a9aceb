// Stand-in for the Standard Assets the scripts use: the first-person controller and the two
// ambient-occlusion image effects, holding only the settings the scripts change.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        public float m_RunSpeed;
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenSpaceAmbientObscurance : MonoBehaviour
    {
    }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
        public float m_Radius = 0.4f;
    }
}

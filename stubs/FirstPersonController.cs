// Stand-in for the first-person controller of Unity's standard assets: while enabled it walks its
// transform with the Horizontal and Vertical axes and turns it with Mouse X.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        public Vector3 m_MoveDir;
        [SerializeField]
        private float m_WalkSpeed = 5f;
        [SerializeField]
        private float m_XSensitivity = 2f;

        private void Update()
        {
            transform.localEulerAngles += new Vector3(0, Input.GetAxis("Mouse X") * m_XSensitivity, 0);
            m_MoveDir = transform.rotation * new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * m_WalkSpeed;
            transform.position += m_MoveDir * Time.deltaTime;
        }
    }
}

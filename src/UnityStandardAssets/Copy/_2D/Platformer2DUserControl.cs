/*
 * Feeds CnControls touch input into PlatformerCharacter2D. Update latches a jump press so a
 * button-down frame isn't lost between physics steps. FixedUpdate passes it to Move with the
 * horizontal axis, then clears it.
 */
using UnityEngine;

namespace UnityStandardAssets.Copy._2D
{
    [RequireComponent(typeof (PlatformerCharacter2D))]
    public class Platformer2DUserControl : MonoBehaviour
    {
        private PlatformerCharacter2D m_Character;
        private bool m_Jump;


        private void Awake()
        {
            m_Character = GetComponent<PlatformerCharacter2D>();
        }


        private void Update()
        {
            if (!m_Jump)
            {
				m_Jump = CnControls.CnInputManager.GetButtonDown("Jump");
            }
        }


        private void FixedUpdate()
        {
            // Read the inputs.
			float h = CnControls.CnInputManager.GetAxis("Horizontal");
            // Pass all parameters to the character control script.
            m_Character.Move(h, m_Jump);
            m_Jump = false;
        }
    }
}

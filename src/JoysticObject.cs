/*
 * Base MonoBehaviour that binds a collider to a camera rendering the "UIX" layer and tests screen
 * points against it.
 */
using UnityEngine;

namespace DungeonDLL
{
    public class JoysticObject : MonoBehaviour
    {
        protected Vector3 m_vecJoysticPos;
        protected Camera m_colliderCamera;
        protected Collider m_collider;
        private Vector3 m_vtemp;
        private int m_uixLayerMask;

        protected void InitCollider(GameObject colliderGo)
        {
            // Bit mask for the "UIX" layer, limiting the raycast in AABBContains.
            m_uixLayerMask = 1 << LayerMask.NameToLayer("UIX");
            m_collider = colliderGo.GetComponent<Collider>();
            m_colliderCamera = Utility.GetCamera(colliderGo, "UIX");
        }

        ///
        /// Check if a screen position is contained in an bounding box
        ///
        public bool AABBContains(Vector2 pos)
        {
            if (m_collider == null)
            {
                return false;
            }

            // Cheap rejection first: the bounds' corners are projected to screen space; with
            // corners at (100, 50) and (200, 150), the point (90, 100) fails here.
            m_vtemp = m_colliderCamera.WorldToScreenPoint(m_collider.bounds.min);
            if (pos.x < m_vtemp.x
                || pos.y < m_vtemp.y)
            {
                return false;
            }

            m_vtemp = m_colliderCamera.WorldToScreenPoint(m_collider.bounds.max);
            if (pos.x > m_vtemp.x
                || pos.y > m_vtemp.y)
            {
                return false;
            }

            // Inside the box, the nearest UIX-layer hit must be this very collider, so another UIX
            // collider in front blocks the point.
            Ray ray = m_colliderCamera.ScreenPointToRay(pos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, m_uixLayerMask)
                && hit.collider == m_collider)
            {
                return true;
            }

            return false;
        }
    }
}

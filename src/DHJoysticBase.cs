/*
 * Abstract on-screen joystick that turns a screen position into a clamped drag offset and reports
 * it through the OnTouch delegate. Start runs Init, which picks the collider object, sets up the
 * collider and camera through the JoysticObject base, then calls the subclass's InitOriginValues.
 * Each frame Update calls PerformUPdate, which subclasses override. The UpdateDelta overloads
 * measure the offset from m_vtouchOriginScreen, scale and clamp it, store it in
 * m_vmovingPartOffset and hand it to SetNormaliedPosition, which raises OnTouch.
 */
using UnityEngine;

namespace DungeonDLL
{
    public abstract class DHJoysticBase : JoysticObject
    {
        /// <summary>
        /// Receives the joystick's GameObject and a DHTouch carrying the clamped offset, phase and
        /// press flag.
        /// </summary>
        public delegate void DHUpdateTouchDelegate(GameObject obj, DHTouch touch);
        public DHUpdateTouchDelegate OnTouch;
        protected int m_iLastfingerid = -1;
        public float dragDeltaMagnitudeMaxPixels = 50;
        public Vector2 dragScaleFactor = new Vector2(1, 1);
        protected DHTouch m_dhTouch;
        private Vector2 m_vdeltaPixels;
        protected float m_fdragDeltaMagnitudeMaxSq;
        protected Vector3 m_vMovingPartOrigin;
        protected Vector3 m_vtouchOrigin;
        protected Vector2 m_vtouchOriginScreen;
        protected Vector2 m_vmovingPartOffset;

        protected Vector2 m_vMousedeltaPosition = new Vector2(0f, 0f);
        protected Vector2 m_vMousePosition = new Vector2(0f, 0f);
        protected bool m_bLatchFinger = false;

        protected abstract void InitOriginValues();

        protected abstract void ResetJoystick();

        protected abstract bool isColliding(Vector2 tw);

        protected abstract void ProcessTouch(Vector2 tw);

        public GameObject colliderObject;

        protected virtual bool Init()
        {
            m_vdeltaPixels = new Vector2();
            // Squared once here so UpdateDelta can compare sqrMagnitude without a square root;
            // later edits to dragDeltaMagnitudeMaxPixels change the clamp length but not this
            // threshold until Init runs again.
            m_fdragDeltaMagnitudeMaxSq = dragDeltaMagnitudeMaxPixels * dragDeltaMagnitudeMaxPixels;
            if (colliderObject == null)
            {
                colliderObject = gameObject;

            }
            InitCollider(colliderObject);

            // Runs after InitCollider, so the collider and camera fields are already set.
            InitOriginValues();

            return true;
        }

        protected void Start()
        {
            Init();

        }

        protected void OnDestroy()
        {

            OnExit();
        }

        protected virtual void OnExit()
        {

        }

        protected virtual void Update()
        {
            PerformUPdate();
        }

        protected virtual void UpdateDelta(Touch _touch)
        {
            m_vdeltaPixels.x = (_touch.position.x - m_vtouchOriginScreen.x) * dragScaleFactor.x;
            m_vdeltaPixels.y = (_touch.position.y - m_vtouchOriginScreen.y) * dragScaleFactor.y;

            // clamp it
            if (m_vdeltaPixels.sqrMagnitude > m_fdragDeltaMagnitudeMaxSq)
            {
                // With the default limit 50 (threshold 2500), a delta of (60, 80) has sqrMagnitude
                // 10000 and becomes (0.6, 0.8) * 50 = (30, 40); a delta of (30, 40) sits exactly
                // on the limit and is kept.
                m_vdeltaPixels = m_vdeltaPixels.normalized * dragDeltaMagnitudeMaxPixels;
            }

            m_vmovingPartOffset.x = m_vdeltaPixels.x;
            m_vmovingPartOffset.y = m_vdeltaPixels.y;

            // Only the phase is copied from the Unity touch; because DHTouch is a struct, the
            // offset and press flag set later reach the copy passed to OnTouch, not m_dhTouch.
            m_dhTouch.phase = _touch.phase;
            // set normailized position of our moving part
            SetNormaliedPosition(m_vdeltaPixels, m_dhTouch);
        }

        protected virtual void UpdateDelta(Vector2 position, DHTouch InTouch)
        {
            m_vdeltaPixels.x = (position.x - m_vtouchOriginScreen.x) * dragScaleFactor.x;
            m_vdeltaPixels.y = (position.y - m_vtouchOriginScreen.y) * dragScaleFactor.y;

            // clamp it
            if (m_vdeltaPixels.sqrMagnitude > m_fdragDeltaMagnitudeMaxSq)
            {
                m_vdeltaPixels = m_vdeltaPixels.normalized * dragDeltaMagnitudeMaxPixels;
            }
            m_vmovingPartOffset.x = m_vdeltaPixels.x;
            m_vmovingPartOffset.y = m_vdeltaPixels.y;

            // set normailized position of our moving part
            SetNormaliedPosition(m_vdeltaPixels, InTouch);
        }

        protected virtual void SetNormaliedPosition(Vector3 vecCenter, DHTouch InTouch)
        {
            InTouch.deltaPosition = vecCenter;
            // Began, Stationary and Moved count as pressed; Ended and Canceled clear the flag.
            if (InTouch.phase == TouchPhase.Began
                || InTouch.phase == TouchPhase.Stationary
                || InTouch.phase == TouchPhase.Moved)
            {
                InTouch.bPress = true;
            }
            else
            {
                InTouch.bPress = false;
            }
            // OnTouch has to be assigned before any update reaches this call.
            OnTouch(gameObject, InTouch);

        }

        protected virtual void PerformUPdate()
        {

        }

        protected virtual void OnTestForPC()
        {

        }

        protected virtual void OnDevice()
        {

        }

        protected virtual void SetPosition(GameObject go, Vector3 vec)
        {
            go.transform.position = vec;
        }
    };
}

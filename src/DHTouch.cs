/*
 * Value type holding one joystick touch's press flag, drag offset and phase; as a struct, every
 * assignment or argument passes a separate copy.
 */
using UnityEngine;

namespace DungeonDLL
{
    public struct DHTouch
    {
        public bool bPress;
        private Vector2 m_deltaPosition;
        private float m_deltaTime;
        private int m_tapCount;
        private TouchPhase m_phase;
        private Vector2 m_position;
        private int m_fingerId;

        public Vector2 deltaPosition { get { return m_deltaPosition; } set { m_deltaPosition = value; } }

        public TouchPhase phase { get { return m_phase; } set { m_phase = value; } }
    };
}

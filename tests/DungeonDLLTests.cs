/*
 * Tests DungeonDLL's notification center, joystick drag reports, screen-rectangle hit test and
 * camera lookup on the UnityEngine scene defined here. On each Update message, TestJoystick hands
 * the test's touch straight to one UpdateDelta overload or the other. StartJoystick builds the
 * usual scene, a camera rendering only layer 8 and the box at the origin carrying the joystick,
 * and the joystick's reports collect in m_reported. The notification center instance and the list
 * of live objects are static, so Dispose clears both after each test.
 */
using System;
using System.Collections.Generic;
using DungeonDLL;
using UnityEngine;
using Xunit;

namespace DungeonDLL.Tests
{
    /// <summary>
    /// The game's part: origin at the joystick's screen position, and the host's touch handed to
    /// one UpdateDelta overload or the other.
    /// </summary>
    public class TestJoystick : DHJoysticBase
    {
        public Touch touch;
        public bool usePositionOverload;
        public bool exited;

        protected override void InitOriginValues()
        {
            m_vtouchOriginScreen = m_colliderCamera.WorldToScreenPoint(transform.position);
        }

        /// <summary>
        /// Reset and ProcessTouch stay empty because PerformUPdate calls UpdateDelta directly, so
        /// the tests exercise that method alone.
        /// </summary>
        protected override void ResetJoystick()
        {
        }

        protected override bool isColliding(Vector2 tw)
        {
            return AABBContains(tw);
        }

        protected override void ProcessTouch(Vector2 tw)
        {
        }

        /// <summary>
        /// The destroy test expects this to run once destroying the game object sends OnDestroy to
        /// the joystick.
        /// </summary>
        protected override void OnExit()
        {
            exited = true;
        }

        protected override void PerformUPdate()
        {
            if (usePositionOverload)
            {
                // The phase is copied into m_dhTouch first because this overload takes only a
                // position, while the Touch overload below receives the phase inside the touch.
                m_dhTouch.phase = touch.phase;
                UpdateDelta(touch.position, m_dhTouch);
            }
            else
            {
                UpdateDelta(touch);
            }
        }
    }

    public class DungeonDLLTests : IDisposable
    {
        /// <summary>
        /// Every DHTouch passed to OnTouch, in order; Drag reads the newest.
        /// </summary>
        private readonly List<DHTouch> m_reported = new List<DHTouch>();

        public DungeonDLLTests()
        {
            LayerMask.SetUserLayerName(8, "UIX");
        }

        public void Dispose()
        {
            // xUnit builds a fresh instance for each test and disposes it afterwards. Destroying
            // each GameObject also destroys its components, so later FindObjectsOfType, Raycast
            // and GetCamera calls see no leftover cameras or boxes.
            DHNotificationCenter.instance.ClearAll();
            foreach (UnityEngine.Object go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            {
                UnityEngine.Object.Destroy(go);
            }
        }

        private static Camera MakeCamera(int cullingMask)
        {
            Camera camera = new GameObject().AddComponent<Camera>();
            camera.cullingMask = cullingMask;
            camera.transform.position = new Vector3(0, 0, -10);
            return camera;
        }

        // A 2 x 2 box at the world origin: with the default camera, 60 pixels a unit, it covers
        // (340, 240) to (460, 360) on screen.
        private static BoxCollider MakeBox(float z)
        {
            BoxCollider box = new GameObject().AddComponent<BoxCollider>();
            box.size = new Vector3(2, 2, 1);
            box.transform.position = new Vector3(0, 0, z);
            return box;
        }

        private TestJoystick StartJoystick()
        {
            // The camera renders only layer 8, the "UIX" layer named in the constructor.
            MakeCamera(1 << 8);
            GameObject go = MakeBox(0).gameObject;
            TestJoystick joystick = go.AddComponent<TestJoystick>();
            joystick.OnTouch = (obj, touch) => m_reported.Add(touch);
            // Start is sent by hand once the camera exists and OnTouch is set.
            go.SendMessage("Start");
            return joystick;
        }

        private static void AssertDelta(float x, float y, DHTouch touch)
        {
            Assert.Equal(x, touch.deltaPosition.x, 3);
            Assert.Equal(y, touch.deltaPosition.y, 3);
        }

        private DHTouch Drag(TestJoystick joystick, TouchPhase phase, float dx, float dy)
        {
            // (400, 300) is the screen point of the box centre, so dx and dy are the offset from
            // the joystick's origin.
            joystick.touch = new Touch { phase = phase, position = new Vector2(400 + dx, 300 + dy) };
            joystick.gameObject.SendMessage("Update");
            // If no touch was reported, the index is -1 and this throws.
            return m_reported[m_reported.Count - 1];
        }

        [Fact]
        public void PostReachesObserversInRegistrationOrder()
        {
            List<string> calls = new List<string>();
            MonoBehaviour first = new GameObject().AddComponent<MonoBehaviour>();
            MonoBehaviour second = new GameObject().AddComponent<MonoBehaviour>();
            // The second removes itself while the post runs; the first is still reached.
            DHNotificationCenter.instance.AddObserver(second, obj =>
            {
                calls.Add("second " + obj);
                DHNotificationCenter.instance.RemoveObserver(second, "hit");
            }, "hit");
            DHNotificationCenter.instance.AddObserver(first, obj => calls.Add("first " + obj), "hit");

            // Order follows registration, not the names. The observer called second was added
            // first, so it is reached first on 7 and, having removed itself, not at all on 8.
            DHNotificationCenter.instance.PostNotification("hit", 7);
            DHNotificationCenter.instance.PostNotification("hit", 8);

            Assert.Equal(new[] { "second 7", "first 7", "first 8" }, calls);
        }

        [Fact]
        public void PostSkipsRemovedDestroyedAndClearedObservers()
        {
            List<string> calls = new List<string>();
            MonoBehaviour script = new GameObject().AddComponent<MonoBehaviour>();
            MonoBehaviour gone = new GameObject().AddComponent<MonoBehaviour>();
            MonoBehaviour live = new GameObject().AddComponent<MonoBehaviour>();
            DHNotificationCenter.instance.AddObserver(script, obj => calls.Add("a"), "hit");
            DHNotificationCenter.instance.AddObserver(script, obj => calls.Add("a again"), "hit");
            DHNotificationCenter.instance.AddObserver(gone, obj => calls.Add("gone"), "hit");
            DHNotificationCenter.instance.AddObserver(live, obj => calls.Add("live"), "hit");
            DHNotificationCenter.instance.AddObserver(script, obj => calls.Add("b"), "miss");

            // Removing by observer and name drops both of script's "hit" callbacks but keeps its
            // "miss" one, so "b" is still expected.
            DHNotificationCenter.instance.RemoveObserver(script, "hit");
            // Destroying the game object destroys gone with it, so gone compares equal to null,
            // and the expected list shows its callback is skipped.
            UnityEngine.Object.Destroy(gone.gameObject);
            DHNotificationCenter.instance.PostNotification("hit", null);
            DHNotificationCenter.instance.PostNotification("miss", null);
            // After ClearAll the last post reaches no one, so nothing follows "b".
            DHNotificationCenter.instance.ClearAll();
            DHNotificationCenter.instance.PostNotification("hit", null);

            Assert.Equal(new[] { "live", "b" }, calls);
        }

        [Fact]
        public void DragReportsScaledClampedOffsetAndPressed()
        {
            TestJoystick joystick = StartJoystick();

            // The offset (60, 80) has length 100. The expected (30, 40) keeps its direction at
            // length 50, which fits a limit of 50 pixels.
            DHTouch touch = Drag(joystick, TouchPhase.Moved, 60, 80);

            AssertDelta(30, 40, touch);
            Assert.True(touch.bPress);
            UnityEngine.Object.Destroy(joystick.gameObject);
            Assert.True(joystick.exited);
        }

        [Fact]
        public void ScaleAppliesBeforeClampAndEndedReleases()
        {
            TestJoystick joystick = StartJoystick();
            joystick.dragScaleFactor = new Vector2(2, 1);

            // Scaling (40, 0) by (2, 1) gives (80, 0), cut to the expected length 50. (10, 10)
            // scales to (20, 10), about 22.4 long, and is kept as it is.
            AssertDelta(50, 0, Drag(joystick, TouchPhase.Moved, 40, 0));
            AssertDelta(20, 10, Drag(joystick, TouchPhase.Stationary, 10, 10));
            // Ended still yields a report, but with bPress false.
            Assert.False(Drag(joystick, TouchPhase.Ended, 10, 10).bPress);
        }

        [Fact]
        public void PositionOverloadReportsTheSameWay()
        {
            TestJoystick joystick = StartJoystick();
            joystick.usePositionOverload = true;

            DHTouch touch = Drag(joystick, TouchPhase.Moved, 60, 80);

            AssertDelta(30, 40, touch);
            Assert.True(touch.bPress);
        }

        [Fact]
        public void AABBContainsAPointOnTheCollidersScreenRectangle()
        {
            TestJoystick joystick = StartJoystick();

            // This point is inside 340..460 by 240..360, while 461 is past the right edge and 239
            // is below the bottom.
            Assert.True(joystick.AABBContains(new Vector2(459, 241)));
            Assert.False(joystick.AABBContains(new Vector2(461, 300)));
            Assert.False(joystick.AABBContains(new Vector2(400, 239)));

            // In front of it: a collider on another layer is passed through, a UIX one blocks.
            MakeBox(-2);
            Assert.True(joystick.AABBContains(new Vector2(400, 300)));
            MakeBox(-1).gameObject.layer = 8;
            // The layer 8 box spans z -1.5 to -0.5, so a ray from the camera at z -10 enters it at
            // 8.5, before the joystick's box at 9.5, and the nearest hit is no longer the
            // joystick's collider.
            Assert.False(joystick.AABBContains(new Vector2(400, 300)));
        }

        [Fact]
        public void GetCameraReturnsTheCameraThatRendersTheLayer()
        {
            MakeCamera(1 << 0);
            Camera uix = MakeCamera(1 << 8);
            GameObject go = new GameObject();

            // Of the two cameras, only the one whose mask has bit 8 renders "UIX", and the lookup
            // also moves the game object to that layer.
            Assert.Same(uix, Utility.GetCamera(go, "UIX"));
            Assert.Equal(8, go.layer);
            // "Water" is layer 4, which neither camera's mask includes, so null is expected.
            Assert.Null(Utility.GetCamera(go, "Water"));
        }
    }
}

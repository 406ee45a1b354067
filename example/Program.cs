/*
 * Runs a joystick against touches read from standard input. It names layer 8 "UIX", points a
 * camera that renders only that layer at a 2 x 2 box collider carrying an ExampleJoystick, and
 * routes each report the joystick makes through the "joystick" notification to a TouchPrinter.
 * Every input line becomes the joystick's touch, followed by an Update message. At the end of
 * input the printer is unregistered, and one more post checks that it no longer arrives.
 */
using System;
using System.Globalization;
using DungeonDLL;
using UnityEngine;

// The host's part, played with the stand-in in stubs/UnityEngine: a scene, then one touch a line
// of standard input, "<phase> <x> <y>".
LayerMask.SetUserLayerName(8, "UIX");
Camera camera = new GameObject().AddComponent<Camera>();
// NameToLayer finds "UIX" only because SetUserLayerName ran first, so the mask is 1 << 8 = 256.
camera.cullingMask = 1 << LayerMask.NameToLayer("UIX");
camera.transform.position = new Vector3(0, 0, -10);

GameObject stick = new GameObject();
BoxCollider box = stick.AddComponent<BoxCollider>();
box.size = new Vector3(2, 2, 1);
// At 60 pixels a unit, with the camera over screen (400, 300), the centre (-3, -2) lands at (220,
// 180), which is the origin printed below, and the box's corners land at (160, 120) and (280,
// 240).
stick.transform.position = new Vector3(-3, -2, 0);
ExampleJoystick joystick = stick.AddComponent<ExampleJoystick>();
joystick.OnTouch = (obj, touch) => DHNotificationCenter.instance.PostNotification("joystick", touch);
// Nothing here runs a frame loop, so Start, and Update later, are delivered by hand with
// SendMessage.
stick.SendMessage("Start");

TouchPrinter printer = new GameObject().AddComponent<TouchPrinter>();
DHNotificationCenter.instance.AddObserver(printer, printer.Print, "joystick");

Vector3 min = camera.WorldToScreenPoint(box.bounds.min);
Vector3 max = camera.WorldToScreenPoint(box.bounds.max);
Console.WriteLine($"joystick on screen from ({min.x:0.##}, {min.y:0.##}) to ({max.x:0.##}, {max.y:0.##}), "
    + $"origin ({joystick.origin.x:0.##}, {joystick.origin.y:0.##})");

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A wrong word count gives -1, and the short-circuit below then never reads parts[1] or
    // parts[2]. Otherwise the case-insensitive index into the names equals the enum value, because
    // TouchPhase numbers its members 0 to 4 in order.
    int phase = parts.Length == 3
        ? Array.FindIndex(Enum.GetNames(typeof(TouchPhase)), n => n.Equals(parts[0], StringComparison.OrdinalIgnoreCase))
        : -1;
    float x = 0, y = 0;
    if (phase < 0
        || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
        || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
    {
        Console.WriteLine($"skipped \"{line}\": expected <began|moved|stationary|ended|canceled> <x> <y>");
        continue;
    }
    // For example, "moved 250 200" sets a Moved touch at (250, 200), and the Update below lets the
    // joystick act on it with its latched state.
    joystick.touch = new Touch { phase = (TouchPhase)phase, position = new Vector2(x, y) };
    stick.SendMessage("Update");
}

DHNotificationCenter.instance.RemoveObserver(printer, "joystick");
// The count is taken before the last post, so any growth shows the removed observer still received
// it.
int received = printer.received;
DHNotificationCenter.instance.PostNotification("joystick", new DHTouch());
Console.WriteLine(printer.received == received
    ? "observer removed: a last post reached nobody"
    : "observer removed, yet a last post reached it");

// The game's part: a joystick that follows a touch begun on it.
public class ExampleJoystick : DHJoysticBase
{
    public Touch touch;

    public Vector2 origin { get { return m_vtouchOriginScreen; } }

    protected override void InitOriginValues()
    {
        m_vtouchOriginScreen = m_colliderCamera.WorldToScreenPoint(transform.position);
    }

    protected override void ResetJoystick()
    {
        m_bLatchFinger = false;
    }

    protected override bool isColliding(Vector2 tw)
    {
        return AABBContains(tw);
    }

    protected override void ProcessTouch(Vector2 tw)
    {
        m_dhTouch.phase = touch.phase;
        UpdateDelta(tw, m_dhTouch);
    }

    protected override void PerformUPdate()
    {
        // Only a Began touch sets the latch, true when it lands on the collider. Later phases
        // reuse it, so a drag that starts off the box is ignored until another Began hits.
        if (touch.phase == TouchPhase.Began)
        {
            m_bLatchFinger = isColliding(touch.position);
            if (!m_bLatchFinger)
            {
                Console.WriteLine($"touch at ({touch.position.x}, {touch.position.y}) missed the joystick: ignored");
            }
        }
        if (m_bLatchFinger)
        {
            ProcessTouch(touch.position);
            // ProcessTouch runs before the reset, so the Ended or Canceled touch is still reported
            // before the latch drops.
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                ResetJoystick();
            }
        }
    }
}

public class TouchPrinter : MonoBehaviour
{
    public int received;

    public void Print(object obj)
    {
        // The cast expects every "joystick" post to carry a DHTouch, as the joystick's OnTouch and
        // the closing post do; any other payload would throw InvalidCastException.
        DHTouch touch = (DHTouch)obj;
        received++;
        Console.WriteLine($"received delta ({touch.deltaPosition.x:0.##}, {touch.deltaPosition.y:0.##}), pressed: {touch.bPress}");
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's hand: taps on buttons, finger 0 on the screen, pinches and swipes, each turned into
/// the frames' input as a phone would give it; and what the screen shows.
/// </summary>
public static class Player
{
    static bool pressed;
    static Vector2 finger;

    // Runs frames; a finger that is down stays on the screen.
    public static void Wait(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds * 60f) && !Host.QuitRequested; i++)
        {
            if (pressed) Host.SetTouches(false, Touch(0, finger, Vector2.zero, TouchPhase.Stationary));
            Host.Step();
        }
    }

    // Taps the n-th active button called name: a finger over the UI goes down and up on it.
    public static bool Click(string name, int n = 1)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == name || b.name == name + "(Clone)").Skip(n - 1).FirstOrDefault();
        if (button == null) return false;
        Vector2 at = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Host.SetTouches(true, Touch(0, at, Vector2.zero, TouchPhase.Began));
        Host.Step();
        button.onClick.Invoke();
        Host.SetTouches(true, Touch(0, at, Vector2.zero, TouchPhase.Ended));
        Host.Step();
        return true;
    }

    public static void Press(float x, float y)
    {
        pressed = true;
        finger = new Vector2(x, y);
        Host.SetTouches(false, Touch(0, finger, Vector2.zero, TouchPhase.Began));
        Host.Step();
    }

    public static void Move(float x, float y)
    {
        Vector2 to = new Vector2(x, y);
        Host.SetTouches(false, Touch(0, to, to - finger, TouchPhase.Moved));
        finger = to;
        Host.Step();
    }

    public static void Release()
    {
        pressed = false;
        Host.SetTouches(false, Touch(0, finger, Vector2.zero, TouchPhase.Ended));
        Host.Step();
    }

    // Two fingers from d1 to d2 pixels apart in one frame, lifted in the next.
    public static void Pinch(float d1, float d2)
    {
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f), half = new Vector2(d2 / 2f, 0f), step = new Vector2((d2 - d1) / 2f, 0f);
        Host.SetTouches(false, Touch(0, centre - half, Vector2.zero - step, TouchPhase.Moved), Touch(1, centre + half, step, TouchPhase.Moved));
        Host.Step();
        Host.SetTouches(false, Touch(0, centre - half, Vector2.zero, TouchPhase.Ended), Touch(1, centre + half, Vector2.zero, TouchPhase.Ended));
        Host.Step();
    }

    // Drags the content of the scroll view called name by dx pixels, then ends the drag.
    public static bool Swipe(string name, float dx)
    {
        ScrollRect view = UnityEngine.Object.FindObjectsOfType<ScrollRect>().FirstOrDefault(s => s.name == name);
        if (view == null) return false;
        view.content.localPosition += new Vector3(dx, 0f, 0f);
        foreach (IEndDragHandler handler in view.GetComponents<IEndDragHandler>())
            handler.OnEndDrag(new PointerEventData(EventSystem.current));
        Host.Step();
        return true;
    }

    public static void Key(KeyCode key)
    {
        Host.PressKey(key);
        Host.Step();
    }

    // One line per active object that shows something.
    public static List<string> Show()
    {
        List<string> lines = new List<string>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            List<string> parts = new List<string>();
            if (t.GetComponent<Button>() != null) parts.Add("button");
            Text text = t.GetComponent<Text>();
            if (text != null) parts.Add("text=\"" + text.text + "\"");
            Image image = t.GetComponent<Image>();
            if (image != null) parts.Add("image=" + (image.sprite != null ? image.sprite.name : "none"));
            Graphic graphic = t.GetComponent<Graphic>();
            Color32 c = graphic != null ? graphic.color : Color.white;
            if (c.r + c.g + c.b + c.a < 4 * 255) parts.Add(string.Format("color=#{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a));
            SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
            if (sprite != null) parts.Add("sprite=" + (sprite.sprite != null ? sprite.sprite.name : "none"));
            if ((parts.Count > 0 || sprite != null) && t.localScale != Vector3.one) parts.Add("scale=" + t.localScale.x.ToString("0.##"));
            Slider slider = t.GetComponent<Slider>();
            if (slider != null) parts.Add("value=" + slider.value.ToString("0.##"));
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null) parts.Add("alpha=" + group.alpha.ToString("0.##"));
            foreach (AudioSource source in t.GetComponents<AudioSource>())
                if (source.clip != null) parts.Add("sound=" + source.clip.name + (source.mute ? " (muted)" : "") + (source.isPlaying ? " playing" : ""));
            if (parts.Count > 0) lines.Add(t.name + ": " + string.Join(" ", parts));
        }
        return lines;
    }

    static Touch Touch(int id, Vector2 position, Vector2 delta, TouchPhase phase)
    {
        return new Touch { fingerId = id, position = position, deltaPosition = delta, phase = phase };
    }
}

// Stand-in for the NGUI user-interface plug-in: the widgets, events and helpers the game's scripts
// call (toggles, buttons, labels, popup list, progress bar, UI camera, spring panel). Nothing is
// drawn; the host presses widgets with UICamera.Click. Plain replacement so the game's scripts run here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A call to make when a widget fires: a callback, or a method (no arguments) by name on a script.</summary>
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    MonoBehaviour mTarget;
    string mMethodName;

    public EventDelegate(Callback call) { mCallback = call; }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public void Execute()
    {
        if (mCallback != null) { mCallback(); return; }
        MethodInfo method = mTarget.GetType().GetMethod(mMethodName,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        ((Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method))();
    }

    public static void Execute(List<EventDelegate> list)
    {
        // A copy, so a callback may change the list.
        foreach (EventDelegate del in list.ToArray()) del.Execute();
    }
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Sent by UICamera.Click.
    void OnClick() { EventDelegate.Execute(onClick); }
}

public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange delegates are running.</summary>
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mValue;

    /// <summary>Setting a different value runs onChange with this toggle as current.</summary>
    public bool value
    {
        get { return mValue; }
        set
        {
            if (value == mValue) return;
            mValue = value;
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    // Sent by UICamera.Click: a click flips the toggle.
    void OnClick() { value = !value; }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public string selection = "";
}

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange delegates are running.</summary>
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] float mValue = 1f;

    /// <summary>0..1; setting a different value runs onChange with this bar as current.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            value = Mathf.Clamp01(value);
            if (value == mValue) return;
            mValue = value;
            UIProgressBar previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

/// <summary>The UI's root object; a hovered UIRoot counts as the empty background.</summary>
public class UIRoot : MonoBehaviour
{
}

/// <summary>On the UI camera. Keeps the pointer, selection and control-scheme state of the UI.</summary>
public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }

    /// <summary>The last kind of input used; each UICamera's Update sets it.</summary>
    public static ControlScheme currentScheme = ControlScheme.Mouse;

    /// <summary>The widget under the pointer. Nothing is ray-cast here: the host sets it.</summary>
    public static GameObject hoveredObject;

    /// <summary>True when the pointer is over a widget (not over the UIRoot background).</summary>
    public static bool isOverUI
    {
        get { return hoveredObject != null && hoveredObject.GetComponent<UIRoot>() == null; }
    }

    static GameObject mSelected;

    /// <summary>Setting it sends OnSelect(false) to the old object and OnSelect(true) to the new one.</summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            if (mSelected != null) mSelected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            mSelected = value;
            if (mSelected != null) mSelected.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>Host-facing: a click on a widget, i.e. OnClick sent to it (buttons run onClick, toggles flip).</summary>
    public static void Click(GameObject target)
    {
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {
        if (Input.touchCount > 0) currentScheme = ControlScheme.Touch;
        else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)) currentScheme = ControlScheme.Mouse;
        else if (Input.anyKeyDown) currentScheme = ControlScheme.Controller;
    }
}

public class UIKeyNavigation : MonoBehaviour
{
    public void SetSelected() { UICamera.selectedObject = gameObject; }
}

/// <summary>Springs its object's local position toward a target over frames, then turns itself off.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 pos = Vector3.Lerp(transform.localPosition, target, 1f - (float)Math.Exp(-strength * Time.deltaTime));
        if ((pos - target).sqrMagnitude < 1e-6f)
        {
            pos = target;
            enabled = false;
        }
        transform.localPosition = pos;
    }
}

public static class NGUITools
{
    /// <summary>Sends the message to every active GameObject; none needs a receiver.</summary>
    public static void Broadcast(string funcName)
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
    }
}

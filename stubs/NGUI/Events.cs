// Stands in for NGUI's UIButton, UIEventTrigger and EventDelegate: the messages the host sends
// (OnPress(true), OnPress(false), OnClick) run the callbacks that the game set.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public void Execute()
    {
        mCallback();
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    // A copy is run, so a callback may Set the list it came from.
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray()) del.Execute();
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnClick()
    {
        EventDelegate.Execute(onClick);
    }

    void OnPress(bool pressed)
    {
        if (!pressed) EventDelegate.Execute(onRelease);
    }
}

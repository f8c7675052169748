/*
 * Registers Select and Deselect entries on the object's EventTrigger during Awake, so that UI
 * selection changes call OnSelect and OnDeselect. The entries are added to the trigger's existing
 * list, which leaves any entries set up in the inspector in place.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class ButtonColorChanger : MonoBehaviour {

    public Color m_SelectedColor;
    public Color m_DeselectedColor;

    private EventTrigger m_EventTrigger;
    private EventTrigger.Entry[] m_EventsToListen;

    void Awake()
    {
        // RequireComponent on the class makes Unity add an EventTrigger, so this lookup finds one.
        m_EventTrigger = GetComponent<EventTrigger>();

        m_EventsToListen = new EventTrigger.Entry[2];
        m_EventsToListen[0] = new EventTrigger.Entry();
        m_EventsToListen[0].eventID = EventTriggerType.Select;
        m_EventsToListen[0].callback.AddListener(OnSelect);

        m_EventsToListen[1] = new EventTrigger.Entry();
        m_EventsToListen[1].eventID = EventTriggerType.Deselect;
        m_EventsToListen[1].callback.AddListener(OnDeselect);

        foreach(EventTrigger.Entry entry in m_EventsToListen)
        {
            m_EventTrigger.triggers.Add(entry);
        }
    }

    public void OnSelect(BaseEventData data)
    {
    }

    public void OnDeselect(BaseEventData data)
    {
    }
}

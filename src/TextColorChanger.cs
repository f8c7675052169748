using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Awake adds its own Select and Deselect entries to the EventTrigger's list, so the component must
/// exist before Awake runs.
/// </summary>
[RequireComponent(typeof(EventTrigger))]
public class TextColorChanger : MonoBehaviour {

    public Color m_SelectedColor;
    public Color m_DeselectedColor;
    public Text m_Text;

    private EventTrigger m_EventTrigger;
    EventTrigger.Entry[] m_EventsToListen;

    void Awake()
    {
        //Fetch the EventTrigger component and create the events to listen for
        m_EventTrigger = GetComponent<EventTrigger>();
        // Two entries are used, index 0 for Select and index 1 for Deselect; each one routes the
        // event to the matching public handler.
        m_EventsToListen = new EventTrigger.Entry[2];

        m_EventsToListen[0] = new EventTrigger.Entry();
        m_EventsToListen[0].eventID = EventTriggerType.Select;
        //Add a listener to the callback, the parses an event and have a function called from it
        m_EventsToListen[0].callback.AddListener((data) => OnSelect(data));

        m_EventsToListen[1] = new EventTrigger.Entry();
        m_EventsToListen[1].eventID = EventTriggerType.Deselect;
        //Add another listener to a callback when the event is called
        m_EventsToListen[1].callback.AddListener((data) => OnDeselect(data));

        //Add our callbacks 
        foreach (EventTrigger.Entry entry in m_EventsToListen)
        {
            m_EventTrigger.triggers.Add(entry);
        }

    }

    // when this is called, we change the TextColor to whatevre m_SelectedColor is
    public void OnSelect(BaseEventData data)
    {
        if (m_Text)
        {
            // Only the RGB channels are copied, so the text keeps its current alpha and a fade
            // applied elsewhere is not undone by selection.
            Color c = m_Text.color;
            c.r = m_SelectedColor.r;
            c.g = m_SelectedColor.g;
            c.b = m_SelectedColor.b;
            m_Text.color = c;
        }
    }

    public void OnDeselect(BaseEventData data)
    {
        // With no Text assigned, deselection does nothing rather than throwing.
        if (m_Text)
        {
            Color c = m_Text.color;
            c.r = m_DeselectedColor.r;
            c.g = m_DeselectedColor.g;
            c.b = m_DeselectedColor.b;
            m_Text.color = c;
        }
    }
}

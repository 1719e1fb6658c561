using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;
public class InputNavigator : MonoBehaviour, IDeselectHandler, IEventSystemHandler, ISelectHandler
{
    public void OnDeselect(BaseEventData eventData)
    {
        _isSelect = false;
    }

    public void OnSelect(BaseEventData eventData)
    {
        _isSelect = true;
    }
    // Use this for initialization
    private EventSystem system;
    /// <summary>
    /// Tab handling acts only while this object's selectable holds the selection.
    /// </summary>
    private bool _isSelect;
    /// <summary>
    /// When the Tab was last acted on: the field it selects runs its Update later in the same frame
    /// and would move the selection a second time.
    /// </summary>
    private static float tabHandledAt = -1;
    void Start () {
       
         system = EventSystem.current;
    }
	
	// Update is called once per frame
	void Update () {
	if(Input.GetKeyDown(KeyCode.Tab) && tabHandledAt != Time.time)
        {
            if(_isSelect)
            {
                tabHandledAt = Time.time;
                Selectable next = null;
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
                    if (next == null)
                    {
                        next = system.lastSelectedGameObject.GetComponent<Selectable>();
                    }
                }
                else
                {
                    // Tab moves down. Past the last control it wraps to firstSelectedGameObject.
                    next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
                    if (next == null) {
                        next = system.firstSelectedGameObject.GetComponent<Selectable>();
                     }
                }


                if (next != null)
                {

                    InputField inputfield = next.GetComponent<InputField>();

                    system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
                }
                else {
                    Debug.LogError("找不到下一个控件");
                }
            }
        }

    }
}

/*
 * On each left click, raycasts the UI under the mouse. The menu stays shown only if some hit
 * object is tagged Activate, so a click anywhere else hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class HideMenu : MonoBehaviour
{

    public GameObject menu;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();

            EventSystem.current.RaycastAll(eventData, results);

            bool found = false;

            foreach (RaycastResult r in results)
                if (r.gameObject.tag == "Activate")
                    found = true;

            menu.SetActive(found);
        }
    }
}

/*
 * Plays the interface click sound whenever a pointer presses this object, unless the object
 * carries a Button that is currently not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SLua;
using UnityEngine.UI;

namespace LorroVia
{
    public class ClickSound : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            OnPress(gameObject);
        }

        void OnPress(GameObject go)
        {
            Button btn = go.GetComponent<Button>();
            // Objects with no Button component still play the sound.
            if (btn != null && !btn.interactable)
                return;
            Util.PlaySound("Audio/Interface/ui_click.wav");
        }
    }
}

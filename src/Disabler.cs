/*
 * Hides its own game object as soon as a pointer presses on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Disabler : MonoBehaviour, IPointerDownHandler {
    public void OnPointerDown(PointerEventData ev) {
        gameObject.SetActive(false);
        }
    }

/*
 * Makes this UI element ignored by raycasts, so pointer events pass through it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class IgnorePoint : MonoBehaviour,ICanvasRaycastFilter
{

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return false;
    }
}

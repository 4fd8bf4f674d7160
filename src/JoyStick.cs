/*
 * Turns a UI drag into one of eight directions for listeners of OnDirectionChange. Starting a drag
 * records the pointer. Each drag step clamps the pointer's world position to a circle of radius
 * raduis around the rest position, and Update moves dragTarget there. The offset's angle picks the
 * direction. On release the stick tweens home over 0.2 seconds while input is blocked, and DEFAULT
 * is reported at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;



public class JoyStick : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public RectTransform dragTarget;

    public enum STJoystickEnum
    {
        DEFAULT,
        D_UP,
        D_DOWN,
        D_LEFT,
        D_RIGHT,
        D_LEFT_UP,
        D_LEFT_DOWN,
        D_RIGHT_UP,
        D_RIGHT_DOWN
    }
    public float raduis = 1f;
	private bool m_canDrag = true;
    /// <summary>
    /// True from the start of a drag to its end, which stops a second drag from starting while one
    /// is active.
    /// </summary>
    private bool m_isDown = false;

    private Vector3 m_originalPos;
    private Vector3 m_worldPos;
    private STJoystickEnum m_direction;
    public event Action<STJoystickEnum> OnDirectionChange;

    public bool canDrag
    {
        set{
            m_canDrag = value;
        }
    }

    void Awake()
    {
        if (dragTarget == null)
            dragTarget = transform as RectTransform;
        // The rest position is captured once here. Both reset and BackPosition return to it.
        m_originalPos = dragTarget.position;
    }

    void Start()
    {

    }

    /// <summary>
    /// 摇杆回到初始位置
    /// </summary>
    public void reset()
    {
        // Snaps back without a tween, unlike the animated return after a drag.
        dragTarget.position = m_originalPos;
        m_worldPos = dragTarget.position;
        setDirection(STJoystickEnum.DEFAULT);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled || !m_canDrag || m_isDown)
            return;

        m_isDown = true;
        // Raycasts are off while dragging. This needs a Graphic component on the same object.
        GetComponent<Graphic>().raycastTarget = false;
        m_worldPos = transform.position;
        Vector3 dragPos = dragTarget.position;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(dragTarget, eventData.position, Camera.main, out dragPos);
        m_worldPos = DragZoneRestrict(dragPos);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!enabled || !m_isDown)
            return;

        m_isDown = false;
        // Raycasts come back now, but drags still return early until the tween's callback
        // re-enables the component.
        GetComponent<Graphic>().raycastTarget = true;
        BackPosition();
        setDirection(STJoystickEnum.DEFAULT);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !m_canDrag || !m_isDown)
            return;
        m_worldPos = transform.position;
        Vector3 dragPos = dragTarget.position;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(dragTarget, eventData.position, Camera.main, out dragPos);
        m_worldPos = DragZoneRestrict(dragPos);

        // The direction uses the clamped offset, so only its angle matters, not its length.
        changeAngle(m_worldPos - m_originalPos);
    }

    private Vector3 DragZoneRestrict(Vector3 dragTaretWorldPos)
    {
        var targetVector = dragTaretWorldPos - m_originalPos;
        // Only points outside the circle are moved. An offset with |x| under 0.001 takes the first
        // branch, which avoids dividing by a near-zero x below.
        if(targetVector.x * targetVector.x + targetVector.y * targetVector.y > raduis * raduis)
        {
            //触发方式：拖拽目标的worldPos
            if(targetVector.x < 0.001 && targetVector.x > -0.001)
            {
                //平行于Y轴
                if(targetVector.y > 0)
                {
                    //在Y轴上方
                    dragTaretWorldPos = new Vector3(m_originalPos.x, m_originalPos.y + raduis, dragTaretWorldPos.z);
                }else{
                    //在Y轴下方
                    dragTaretWorldPos = new Vector3(m_originalPos.x, m_originalPos.y - raduis, dragTaretWorldPos.z);
                }
            }else{

                // Puts the point on the circle by solving x²+(kx)²=r². Example: with radius 1 and
                // offset (3,4), k=4/3, x=sqrt(1/(16/9+1))=0.6 and y=0.8.
                var k = targetVector.y/targetVector.x;

                var x = Mathf.Sqrt(raduis*raduis/(k*k+1));
                // The square root is always positive, so the sign of x comes back from the offset,
                // and y then follows from the slope.
                if(targetVector.x < 0)
                {
                    x *= -1f;
                }
            
                var y = k * x;

                dragTaretWorldPos = new Vector3(m_originalPos.x + x, m_originalPos.y + y, dragTaretWorldPos.z);
            }
        }
        return dragTaretWorldPos;
    }

    void Update() 
    {
        if (!enabled || !m_canDrag || !m_isDown)
            return;

        // With t of 1, Lerp returns m_worldPos, so this sets the position directly.
        dragTarget.position = Vector3.Lerp(dragTarget.position, m_worldPos, 1f);
    }

    void BackPosition()
    {
        // Disabling stops Update and makes every drag handler return early until the tween
        // finishes.
        enabled = false;
    	m_canDrag = false;
        dragTarget.DOMove(m_originalPos, 0.2f).OnComplete(() =>
            {
                enabled = true;
                m_canDrag = true;
                // Resynced so that the next drag starts from where the tween ended.
                m_worldPos = dragTarget.position;
            });
    }

    void changeAngle(Vector3 offset)
    {

        // Atan2 gives -180 to 180 degrees, with 0 pointing right and 90 pointing up. Each
        // 45-degree sector centred on an axis or diagonal maps to one direction.
        float angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
        // An angle lying exactly on a boundary, such as 22.5 or 180, matches no branch and stays
        // DEFAULT.
        STJoystickEnum dir = STJoystickEnum.DEFAULT;
        if (angle > -22.5 && angle < 22.5)
        {
            dir = STJoystickEnum.D_RIGHT;
        }
        else if (angle > 22.5 && angle < 67.5)
        {
            dir = STJoystickEnum.D_RIGHT_UP;
        }
        else if (angle > 67.5 && angle < 112.5)
        {
            dir = STJoystickEnum.D_UP;
        }
        else if (angle > 112.5 && angle < 157.5)
        {
            dir = STJoystickEnum.D_LEFT_UP;
        }
        else if ((angle > 157.5 && angle < 180) || (angle < -157.5 && angle > -180))
        {
            dir = STJoystickEnum.D_LEFT;
        }
        else if (angle < -112.5 && angle > -157.5)
        {
            dir = STJoystickEnum.D_LEFT_DOWN;
        }
        else if (angle < -67.5 && angle > -112.5)
        {
            dir = STJoystickEnum.D_DOWN;
        }
        else if (angle < -22.5 && angle > -67.5)
        {
            dir = STJoystickEnum.D_RIGHT_DOWN;
        }
        setDirection(dir);
    }

    private void setDirection(STJoystickEnum dir)
    {
        m_direction = dir;
        // Raised on every call, even when the direction has not changed, so listeners see it again
        // on each drag frame.
        if (OnDirectionChange != null)
        {
            OnDirectionChange(m_direction);
        }
    }
}

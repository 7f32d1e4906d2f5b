/*
 * Turns a pointer press or drag into a direction on the ground plane, scaled by radius and clamped
 * to length 1. Release resets it to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VirtualJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField]
    private float radius = 100;

    public Vector3 InputDirection { get; set; }

    public virtual void OnPointerDown(PointerEventData ped)//пользователь касается джойстика
    {
        OnDrag(ped);
    }

    public virtual void OnDrag(PointerEventData ped)//пользователь проводит пальцем по джойстику
    {
        // With the joystick at (100, 100), a touch at (150, 100) gives (0.5, 0, 0), and one at
        // (300, 100) gives (2, 0, 0), clamped to (1, 0, 0).
        InputDirection = new Vector3(ped.position.x - transform.position.x, 0, ped.position.y - transform.position.y) / radius;

        if (InputDirection.magnitude > 1)
        {
            InputDirection = InputDirection / InputDirection.magnitude;
        }
    }

    public virtual void OnPointerUp(PointerEventData ped)//пользователь отпускает джойстик
    {
        ToZero();
    }

    public void ToZero()
    {
        InputDirection = Vector3.zero;
    }
}

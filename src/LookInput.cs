/*
 * Turns pointer drags on a UI area into a per-event delta for camera look and detects double taps.
 * The start and end of a drag reset the delta to zero, and ToZero lets other code clear it too.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class LookInput : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    private float timeCount;
    public bool isDrag = false;
    
    private int tap = 0;

    private bool readyForDoubleTap = true;
    private float interval = 0.5f;

    public Vector2 deltaValue { get; set; }
    public bool turn { get; set; }

    public virtual void OnDrag(PointerEventData ped)//пользователь проводит пальцем по джойстику
    {
        isDrag = true;
        deltaValue = ped.delta;
    }

    public virtual void OnBeginDrag(PointerEventData ped)        //пользователь начинает проводить пальцем по джойстику
    {
        deltaValue = Vector2.zero;
    }

    public virtual void OnEndDrag(PointerEventData ped)          //пользователь перестает проводить пальцем по джойстику
    {
        isDrag = false;
        deltaValue = Vector2.zero;
    }

    public void ToZero()
    {
        deltaValue = Vector2.zero;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Each click starts its own 0.5 s timer that resets tap to zero, so two clicks must fall
        // within 0.5 s of each other, with no drag active, to set turn.
        StartCoroutine("DoubleTapInterval");

        if (readyForDoubleTap == true && isDrag == false)
        {
            tap++;

            Debug.Log("Tap Is working");

            if (tap >= 2)
            {
                turn = true;

                // Stopping by name ends every running timer, so none of them clears the next tap
                // count early.
                StopCoroutine("DoubleTapInterval");
                tap = 0;
            }
        }
    }

    IEnumerator DoubleTapInterval()
    {
        readyForDoubleTap = true;

        yield return new WaitForSeconds(interval);
        tap = 0;
    }
}

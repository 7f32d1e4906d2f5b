/*
 * Pushes the Rigidbody each frame with a force along the joystick's direction, scaled by speed and
 * frame time.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{

    public VirtualJoystick joystick;
    Rigidbody rigid;
    public float speed = 150f;

    void Start()
    {
        rigid = GetComponent<Rigidbody>();
    }

    void Update()
    {
        rigid.AddForce(joystick.InputDirection * speed * Time.deltaTime);

    }
}

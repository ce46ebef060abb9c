/*
 * Polls a gamepad every frame through named Input Manager buttons and axes, and prints which
 * controls are active. Readings are raw, unsmoothed values. The right stick X and both triggers
 * are kept in static fields, so other scripts can read the latest frame's value through the class
 * name.
 */
using UnityEngine;

public class JoypadInput : MonoBehaviour {

    private float LeftStickXAxis;
    private float LeftStickYAxis;
    public static float RightStickXAxis;
    private float RightStickYAxis;
    private float DPadX;
    private float DPadY;
    public static float LeftTrigger;
    public static float RightTrigger;
    /// <summary>
    /// Every name used here must be defined in the Input Manager, or Unity throws when it is
    /// queried. GetButton stays true while a button is held, so each held control prints once per
    /// frame.
    /// </summary>
    void Update()
    {
        // Buttons

        if (Input.GetButton("AButton"))
            print("A is pressed");

        if (Input.GetButton("BButton"))
            print("B is pressed");

        if (Input.GetButton("XButton"))
            print("X is pressed");

        if (Input.GetButton("YButton"))
            print("Y is pressed");

        // Axis 

        // Left Joystick X Axis : Either 0 or 1 or -1
        LeftStickXAxis = Input.GetAxisRaw("LeftJoystickHorizontal");

        // Only full deflection, exactly 1 or -1, prints; a half-pushed stick at 0.5 is stored but
        // not reported.
        if (LeftStickXAxis == 1 || LeftStickXAxis == -1)
            print("Left stick pressed left/right");

        // Left Joystick Y Axis
        LeftStickYAxis = Input.GetAxisRaw("LeftJoystickVertical");

        if (LeftStickYAxis == 1 || LeftStickYAxis == -1)
            print("Left stick pressed up/down");

        // Right Joystick X Axis : Either 0 or 1 or -1
        RightStickXAxis = Input.GetAxisRaw("RightJoystickHorizontal");

        if (RightStickXAxis == 1 || RightStickXAxis == -1)
            print("Right stick pressed left/right");

        // Right Joystick Y Axis
        RightStickYAxis = Input.GetAxisRaw("RightJoystickVertical");

        if (RightStickYAxis == 1 || RightStickYAxis == -1)
            print("Right stick pressed up/down");

        // DPad Horizontal
        DPadX = Input.GetAxisRaw("DPadHorizontal");

        if (DPadX != 0)
            print("DPad pressed left/right");

        // DPad Vertical
        DPadY = Input.GetAxisRaw("DPadVertical");

        if (DPadY != 0)
            print("DPad pressed up/down");

        // Stick Buttons : Either 0 or 1
        if (Input.GetButton("LeftJoystickButton"))
            print("Left stick pressed");

        if (Input.GetButton("RightJoystickButton"))
            print("Right stick pressed");

        // Bumpers : Either 0 or 1
        if (Input.GetButton("LeftBumper"))
            print("Left bumper pressed");

        if (Input.GetButton("RightBumper"))
            print("Right bumper pressed");

        // Triggers : Float from 0 to 1
        LeftTrigger = Input.GetAxisRaw("LeftTrigger");

        // Any nonzero pull prints with its value, e.g. 0.25.
        if (LeftTrigger != 0)
            print("Left Trigger pressed : " + LeftTrigger);

        RightTrigger = Input.GetAxisRaw("RightTrigger");

        if (RightTrigger != 0)
            print("Right Trigger pressed: " + RightTrigger);

        // Back and Start Buttons : Either 0 or 1
        if (Input.GetButton("BackButton"))
            print("Back button pressed");

        if (Input.GetButton("StartButton"))
            print("Start button pressed");
    }
}

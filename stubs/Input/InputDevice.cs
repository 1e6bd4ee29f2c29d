// Stand-in for the input mapping's device: axes and buttons as the host sets them, with last frame's state for edges.
using System;

public class InputDevice
{
    public float leftVibration, rightVibration;
    readonly float[] axes = new float[4], lastAxes = new float[4];
    readonly bool[] buttons = new bool[3], lastButtons = new bool[3];

    public float GetAxisRaw(MappedAxis axis)
    {
        return axes[(int)axis];
    }

    public bool GetButton(MappedButton button)
    {
        return buttons[(int)button];
    }

    public bool GetButtonDown(MappedButton button)
    {
        return buttons[(int)button] && !lastButtons[(int)button];
    }

    public bool GetAxisButtonDown(MappedAxis axis, AxisDirection direction)
    {
        var sign = direction == AxisDirection.Positive ? 1 : -1;
        return axes[(int)axis] * sign >= 0.5f && lastAxes[(int)axis] * sign < 0.5f;
    }

    public void SetVibration(float left, float right)
    {
        leftVibration = left;
        rightVibration = right;
    }

    public void SetAxis(MappedAxis axis, float value)
    {
        axes[(int)axis] = value;
    }

    public void SetButton(MappedButton button, bool down)
    {
        buttons[(int)button] = down;
    }

    internal void EndFrame()
    {
        axes.CopyTo(lastAxes, 0);
        buttons.CopyTo(lastButtons, 0);
    }

    internal void Clear()
    {
        Array.Clear(axes);
        Array.Clear(lastAxes);
        Array.Clear(buttons);
        Array.Clear(lastButtons);
        leftVibration = rightVibration = 0;
    }
}

// Stand-in for the input mapping's entry point: the active device, its frame edges rolled by the engine loop.
using UnityEngine;

public static class MappedInput
{
    public static InputDevice activeDevice = new InputDevice();

    static MappedInput()
    {
        Engine.onFrameEnd += () => activeDevice.EndFrame();
        Engine.onReset += () => activeDevice.Clear();
    }
}

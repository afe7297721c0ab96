// Pad axes under the three names the code uses; OuyaKeys maps them onto the OUYA pad's LX, LY, DPX, DPY.
public enum ControllerAxis
{
    LX,
    LY,
    DPX,
    DPY,
    LXAxis,
    DPadX,
    LeftHorizontal,
    LeftVertical,
    DPADHorizontal,
    DPADVertical
}

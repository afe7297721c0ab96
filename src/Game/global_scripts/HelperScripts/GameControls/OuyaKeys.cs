using UnityEngine;

// Per-player pad input over Unity's Input: button b of player p (1..4) is Input.GetButton("P<p> <name>"),
// axis a is Input.GetAxis("P<p> <name>"), where <name> is the OUYA pad's own name for it:
//   O (bottom face button)  <- O
//   A (right face button)   <- A, B      (Xbox B sits where the OUYA A is)
//   U (left face button)    <- X         (Xbox X sits where the OUYA U is)
//   Y (top face button)     <- Y, BY
//   R1 (right shoulder)     <- RB
//   MENU (the pad's only start/back button) <- START, Start, SELECT, Back, Menu
//   LX (left stick, right +)  <- LX, LXAxis, LeftHorizontal
//   LY (left stick, down +)   <- LY, LeftVertical
//   DPX (d-pad, right +)      <- DPX, DPadX, DPADHorizontal
//   DPY (d-pad, down +)       <- DPY, DPADVertical
// So in menus O confirms, A cancels, Y and U are the extra buttons and MENU is start; in play A jumps and U dashes.
public static class OuyaKeys
{
    public static bool GetButton(ControllerButton b, int player)
    {
        return Input.GetButton("P" + player + " " + name(b));
    }

    public static float GetAxis(ControllerAxis a, int player)
    {
        return Input.GetAxis("P" + player + " " + name(a));
    }

    private static string name(ControllerButton b)
    {
        switch (b)
        {
            case ControllerButton.O:
                return "O";
            case ControllerButton.A:
            case ControllerButton.B:
                return "A";
            case ControllerButton.X:
                return "U";
            case ControllerButton.Y:
            case ControllerButton.BY:
                return "Y";
            case ControllerButton.RB:
                return "R1";
            default:
                return "MENU";
        }
    }

    private static string name(ControllerAxis a)
    {
        switch (a)
        {
            case ControllerAxis.LY:
            case ControllerAxis.LeftVertical:
                return "LY";
            case ControllerAxis.DPX:
            case ControllerAxis.DPadX:
            case ControllerAxis.DPADHorizontal:
                return "DPX";
            case ControllerAxis.DPY:
            case ControllerAxis.DPADVertical:
                return "DPY";
            default:
                return "LX";
        }
    }
}

// Pad buttons under the three names the code uses (OUYA, Xbox-like, menu); OuyaKeys maps them onto the OUYA pad.
public enum ControllerButton
{
    O,
    A,
    Y,
    X,
    B,
    BY,
    RB,
    START,
    Start,
    SELECT,
    Back,
    Menu
}

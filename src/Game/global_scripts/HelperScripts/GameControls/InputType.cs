// Menu inputs that ControllerInterface passes to ControllerPage (the names are also message names).
public enum InputType
{
    None,
    Horizontal,
    Vertical,
    Shoulders,
    Confirm,
    Cancel,
    Start,
    Other1,
    Other2
}

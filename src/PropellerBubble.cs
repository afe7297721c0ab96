using UnityEngine;

public class PropellerBubble : DashReacter
{
}

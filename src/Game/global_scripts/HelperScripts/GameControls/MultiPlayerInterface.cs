/*
 * Reads Ouya controller input for one player, or for all players when myPlayer is 0. Player loops
 * start at maxPlayers+1 and pre-decrement, so they visit 4, 3, 2, 1. The first player pressing
 * wins, which gives the highest-numbered player priority. The player who pressed is stored in the
 * shared static whichPlayerPressed.
 */
using UnityEngine;

public class MultiPlayerInterface : MonoBehaviour {
    bool sampleIt = true;
	public int myPlayer;
	public static int maxPlayers = 4;
	
	public bool GetButton(ControllerButton input)
	{
        if (myPlayer == 0)
        {
            int player = MultiPlayerInterface.maxPlayers + 1;
            while (--player > 0)
            {
                if (OuyaKeys.GetButton(input, player))
                {
                    MultiPlayerInterface.whichPlayerPressed = player;
                    return true;
                }
            }
        }
        else if (OuyaKeys.GetButton(input, myPlayer))
        {
            MultiPlayerInterface.whichPlayerPressed = myPlayer;
            return true;
        }
		return false;
	}


    public float GetAxis(ControllerAxis input)
    {
        if (myPlayer == 0)
        {
            int player = MultiPlayerInterface.maxPlayers + 1;
            float total = 0;
            while (--player > 0)
            {
                float val = OuyaKeys.GetAxis(input, player);
                // In all-player mode, values past the 0.26 dead zone are summed across players.
                // Two players at full tilt give 2.
                if (val > 0.26f || val < -0.26f)
                {
                    total += val;
                }
            }
            return total;
        }
        float r = OuyaKeys.GetAxis(input, myPlayer);
        // A single player has a dead zone of 0.25 rather than 0.26.
        if (r > 0.25f || r < -0.250f)
        {
            return r;
        }
		return 0f;
	}




	public static bool GetButtonStatic(ControllerButton input, int player)
	{
		return OuyaKeys.GetButton(input, player);
	}
	
	public static int whichPlayerPressed;
	public static bool GetButtonStatic(ControllerButton input, out int whichPlayerPressed)
	{
		int player = MultiPlayerInterface.maxPlayers + 1;
		while (--player > 0)
		{
			if (OuyaKeys.GetButton(input, player))
			{
				whichPlayerPressed = MultiPlayerInterface.whichPlayerPressed = player;
				return true;
			}
		}
		// When nothing is pressed, the out value is the last recorded player, not 0.
		whichPlayerPressed = MultiPlayerInterface.whichPlayerPressed;
		return false;
	}
	
	public static bool GetButtonStatic(ControllerButton input)
	{
		int player = MultiPlayerInterface.maxPlayers + 1;
		while (--player > 0)
		{
			if (OuyaKeys.GetButton(input, player))
			{
				MultiPlayerInterface.whichPlayerPressed = player;
				return true;
			}
		}
		return false;
	}

    public static float GetAxisStatic(ControllerAxis input)
    {
        int player = MultiPlayerInterface.maxPlayers + 1;
        float total = 0;
        while (--player > 0)
        {
            float val = OuyaKeys.GetAxis(input, player);
            if (val > 0.26f || val < -0.26f)
            {
                total += val;
            }
        }
        return total;
    }
}

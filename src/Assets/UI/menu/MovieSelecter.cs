using UnityEngine;

// The attract page's trailer player: trailer n is the page's n-th child (its movie plane, scene data).
// Selecting it shows that one alone for movieFrames, then goes back to the title through FPI.quitTrailer,
// which also cancels this wait ("finishMovie") when a press ends the trailer first.
public class MovieSelecter : MonoBehaviour
{
    public int movieFrames = 1800;

    public void selectMovie(int n)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == n - 1);
        }
        PuppetMaster.WaitToDo(finish, movieFrames, "finishMovie");
    }

    private void finish()
    {
        FPI.instance.quitTrailer(null);
    }
}

using UnityEngine;

// The attract page's trailer player: plays trailer n, and goes back to the title when it is over.
public class MovieSelecter : MonoBehaviour
{
    public string[] movies;
    public int movieFrames = 1800;

    public void selectMovie(int n)
    {
        string movie = (movies != null && n >= 1 && n <= movies.Length) ? movies[n - 1] : "trailer" + n;
        Handheld.PlayFullScreenMovie(movie + ".mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
        PuppetMaster.WaitToDo(finish, movieFrames, "finishMovie");
    }

    private void finish()
    {
        FPI.instance.quitTrailer(null);
    }
}

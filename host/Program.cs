// The start: stands in for Unity's player (filled by the issue "Start the game").
public static class Program {
    public static int Main(string[] args) {
        return 0;
    }
}

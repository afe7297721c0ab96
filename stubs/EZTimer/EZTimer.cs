// Stand-in for the EZTimer plug-in: four files alias it (`using Timer = EZTimer;`) and use nothing of it.
public class EZTimer { }

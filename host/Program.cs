// Arranque del juego fuera de Unity: hace la parte del motor (escenas, fotogramas, entrada escrita).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}

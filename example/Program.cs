// Runs the player on standard input: one host event a line (see README).
public static class Program
{
    public static void Main(string[] args)
    {
        using (Player player = Player.Start(System.Console.Out))
            player.Run(System.Console.In);
    }
}

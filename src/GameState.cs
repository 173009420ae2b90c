/// <summary>
/// Holds three counters for the current game: players, blocks and time left.
/// </summary>
public class GameState : Singleton<GameState>
{
    public int Players;
    public int Blocks;
    public int Timeleft;
}

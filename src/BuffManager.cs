// Bought buffs by store id: 1 doubles the exp of a dug tile, 3 doubles the pick's force.
// Buffs 2 (moves) and 4 (diamonds) are counted by the server.
public class BuffManager : Singleton<BuffManager>
{
    public int multiplierExp = 1;
    public int forceMultiplierPick = 1;

    public void SelectBuff(int id, bool active)
    {
        if (id == 1)
            multiplierExp = active ? 2 : 1;
        else if (id == 3)
            forceMultiplierPick = active ? 2 : 1;
    }
}

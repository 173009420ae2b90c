// Prices in diamonds that the server sends in "gamebalance".
public class GameBalance
{
    /// <summary>
    /// The four buff prices, one per buff.
    /// </summary>
    private int bufExp;
    private int bufTurns;
    private int bufForce;
    private int bufDiamonds;
    /// <summary>
    /// Prices of the iron and diamond picks.
    /// </summary>
    private int pickIron;
    private int pickDiamond;
    /// <summary>
    /// Prices of the three consumables.
    /// </summary>
    private int equipmentBomb;
    private int equipmentAirDrop;
    private int equipmentDrill;

    /// <summary>
    /// Each price has a plain getter and setter with no checks, so any value the server sends is
    /// kept as is, and a price that was never set reads 0.
    /// </summary>
    public int GetBufExp() { return bufExp; }
    public void SetBufExp(int value) { bufExp = value; }

    public int GetBufTurns() { return bufTurns; }
    public void SetBufTurns(int value) { bufTurns = value; }

    public int GetBufForce() { return bufForce; }
    public void SetBufForce(int value) { bufForce = value; }

    public int GetBufDiamonds() { return bufDiamonds; }
    public void SetBufDiamonds(int value) { bufDiamonds = value; }

    public int GetPickIron() { return pickIron; }
    public void SetPickIron(int value) { pickIron = value; }

    public int GetPickDiamond() { return pickDiamond; }
    public void SetPickDiamond(int value) { pickDiamond = value; }

    public int GetEquipmentBomb() { return equipmentBomb; }
    public void SetEquipmentBomb(int value) { equipmentBomb = value; }

    public int GetEquipmentAirDrop() { return equipmentAirDrop; }
    public void SetEquipmentAirDrop(int value) { equipmentAirDrop = value; }

    public int GetEquipmentDrill() { return equipmentDrill; }
    public void SetEquipmentDrill(int value) { equipmentDrill = value; }
}

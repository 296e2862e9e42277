/// <summary>
/// Numbers the board layers; the values skip 3, so the boosters layer is 4.
/// </summary>
public enum Layers
{
    ZeroLayerBonus = 0,
    FirstLayerChips = 1,
    SecondLayerChipsJumper = 2,
    FourLayerBoosters = 4
}

/// <summary>
/// A holder for a single public int counter, with no behavior.
/// </summary>
public class Combination
{
    public int countcombochipsSimple;
}

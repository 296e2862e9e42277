/// <summary>
/// An empty type that declares no fields, properties or methods.
/// </summary>
public class DataResult
{
}

public class DataResult
{
}

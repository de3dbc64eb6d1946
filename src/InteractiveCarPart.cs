/// <summary>
/// A car's part that opens: hood, boot or door.
/// </summary>
public class InteractiveCarPart : InteractiveTransform
{
}

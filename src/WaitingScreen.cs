/// <summary>
/// A WindowUI that adds no behaviour of its own.
/// </summary>
public class WaitingScreen : WindowUI
{
}

/// <summary>
/// A menu, as passed to IMenu.HandleMenu.
/// </summary>
public class Menu
{
}

/// <summary>
/// A menu's layout, as passed to IMenu.HandleMenu.
/// </summary>
public class MenuLayout
{
}

namespace ObjectTools
{
    /// <summary>
    /// The tween helper that some menus alias with a using directive.
    /// </summary>
    public class Tween
    {
    }
}

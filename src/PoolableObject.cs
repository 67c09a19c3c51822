/// <summary>
/// Hooks a pool calls on an object as it is handed out and returned.
/// </summary>
public interface PoolableObject
{
    void CheckOut();

    void CheckIn();
}

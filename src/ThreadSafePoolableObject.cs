/// <summary>
/// Lets a pooled object be told when it is checked out and checked back in.
/// </summary>
public interface ThreadSafePoolableObject
{
    void CheckOut();

    void CheckIn();
}

/// <summary>
/// Base for states owned by a T: Update returns an EntityState, and Exit receives the same owner.
/// </summary>
public abstract class State<T>
{
    public abstract EntityState Update(T obj);
    public abstract void Exit(T obj);
}

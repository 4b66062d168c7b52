/// <summary>
/// Marks a class that the ServiceLocator hands out.
/// </summary>
public interface Service
{
}

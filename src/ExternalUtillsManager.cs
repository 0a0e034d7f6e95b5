/// <summary>
/// Holds no state. Nothing is called on it but Initialize and Deinitialize.
/// </summary>
public class ExternalUtillsManager : BaseSingletonObject
{
}

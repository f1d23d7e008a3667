/// <summary>
/// A component kept for the whole run to host coroutines that must outlive the screen that
/// starts them.
/// </summary>
public class GlobalStaticObject : MonoSingleton<GlobalStaticObject>
{
}

/// <summary>
/// Empty MonoBehaviour subclass that declares no members of its own.
/// </summary>
public class EditorMapObject : UnityEngine.MonoBehaviour
{
}

namespace Jalriren.LocalDebug
{
    /// <summary>
    /// The local-debug logger type that Utils keeps a static slot for (named in full there, as
    /// UnityEngine also has a Logger). Utils writes its log through Debug.unityLogger, and nothing
    /// sets the slot or calls a member of this type.
    /// </summary>
    public class Logger
    {
    }
}

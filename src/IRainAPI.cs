/*
 * Declares read-only user ID, auth, version and language values for implementers to expose.
 */
namespace Rain
{
    /// <summary>
    /// 对象自身特质 
    /// </summary>
    public interface IRainAPI
    {
        long UserID { get; }

        string Auth { get; }

        string Version { get; }

        string Language { get; }
    }
}

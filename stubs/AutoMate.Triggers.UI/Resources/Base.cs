// Stand-in for the host program's resource strings shared by all trigger kinds (Base).
namespace AutoMate.Resources.Triggers.Base
{
    /// <summary>Shared trigger text; the editors only import this namespace.</summary>
    public static class R
    {
    }
}

// Stand-in for the UnityEngine.Assertions and UnityEngine.SocialPlatforms namespaces (Unity engine):
// the game only imports them and uses nothing in them; a namespace needs a type to exist in the built
// assembly, so each holds one internal placeholder.
namespace UnityEngine.Assertions
{
    internal static class AssertionsPlaceholder
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class SocialPlatformsPlaceholder
    {
    }
}

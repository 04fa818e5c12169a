// Placeholders for namespaces that the game only names in a using directive: the tweening library
// (DG.Tweening), the skeletal animation runtime (Spine), and the engine's SocialPlatforms and
// Assertions. One internal type each, nothing more.
namespace DG.Tweening { internal static class Placeholder { } }
namespace Spine { internal static class Placeholder { } }
namespace UnityEngine.SocialPlatforms { internal static class Placeholder { } }
namespace UnityEngine.Assertions { internal static class Placeholder { } }

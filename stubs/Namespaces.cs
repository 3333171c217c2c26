// Stand-in for namespaces the scripts import but never call into: MasterAudio, Torbedex.Util,
// Cinemachine (Framework.Cinemachine) and Unity UI. A namespace needs a type in it to be importable.
namespace DarkTonic.MasterAudio { internal static class Placeholder { } }
namespace Torbedex.Util { internal static class Placeholder { } }
namespace Framework.Cinemachine { internal static class Placeholder { } }
namespace UnityEngine.UI { internal static class Placeholder { } }

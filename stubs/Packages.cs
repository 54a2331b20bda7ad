// Stands in for the namespaces of two outside packages that the scripts name in a using line
// (touch behaviours and world building) and take no type from. A namespace reaches another
// assembly only through a type, so each holds one unused internal marker.
namespace TouchScript.Behaviors { internal static class Marker { } }
namespace WorldBuilding { internal static class Marker { } }

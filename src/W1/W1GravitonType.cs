/*
 * Names three graviton kinds used in the W1 namespace.
 */
namespace W1 {
    public enum W1GravitonType {
        Free,
        Barrier,
        Wormhole
        }
    }

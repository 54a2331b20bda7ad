/*
 * Declares two damage calls that W1 destructible types implement.
 */
namespace W1 {
    public interface W1IDestructable {
        void AcceptDamage();
        void TakeDamage();
        }
    }

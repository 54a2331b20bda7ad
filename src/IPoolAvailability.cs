/// <summary>
/// Reports through IsAvailable whether an implementing object is currently available.
/// </summary>
public interface IPoolAvailability {
    bool IsAvailable();
    }

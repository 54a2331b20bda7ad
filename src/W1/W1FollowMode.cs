namespace W1 {
    /// <summary>
    /// Camera modes by name: LookForward is W1CameraFollow's mode 3, which looks along the way the
    /// target moves.
    /// </summary>
    public enum W1FollowMode {
        LookForward = 3
        }
    }

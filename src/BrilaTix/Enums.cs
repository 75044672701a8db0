/*
 * Named constants for BrilaTix and its VisualCreator namespace: component kinds, surface and
 * creation types, split directions, player states and script-cue value types.
 */
namespace BrilaTix
{
    /// <summary>
    /// Values start at 1, so zero cast to this type matches no named member. The example casts STAR
    /// to int before passing it to NewLayer.
    /// </summary>
    public enum COMPONENT_KIND
    {
        STAR = 1,
        SHELL = 2,
        DELAY = 3,
        BEHAVIOR = 4,
        SOUND = 5,
        REPEAT = 6,
        PATTERN = 7,
        FREEHAND_STAR = 8,
        PLANE = 9,
        MAGNET = 10
    }

    public enum SURFACE_TYPE
    {
        CIRCLE = 1,
        ELLIPSE = 2
    }

    public enum CREATION_TYPE
    {
        AROUND_CENTER = 1,
        OUTSIDE = 2
    }

    /// <summary>
    /// Without explicit values, VERTICAL is 0, HORIZONTAL 1 and DEPTH 2.
    /// </summary>
    public enum DISTRIBUTION_SPLIT_TYPE
    {
        VERTICAL,
        HORIZONTAL,
        DEPTH
    }

    public enum MAGNET_TYPE
    {
        ATTRACTOR
    }

    public enum SHELL_TYPE
    {
        AERIAL
    }

    public enum EFFECT_TYPE
    {
        NONE
    }

    public enum PARTICLE_EXECUTER_STATUS
    {
        STOP,
        PLAY,
        PAUSE
    }
}

namespace BrilaTix.VisualCreator
{
    public enum VisualScriptCueBeamTransitionValueType
    {
        None,
        Integer,
        Float
    }

    public enum VisualToolbarDockPosition
    {
        None
    }

    public enum VisualModelHierarchyNodeType
    {
        Container,
        Object
    }
}

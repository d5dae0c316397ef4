/*
 * Option enums for blend-mode rendering: mask behaviour and mode, the kind of object drawn, and
 * the render mode.
 */
namespace BlendModes
{
    public enum MaskBehaviour
    {
        Cutout,
        Normal
    }

    public enum MaskMode
    {
        /// <summary>
        /// Disabled is value 0, so a default-initialised MaskMode field reads as Disabled.
        /// </summary>
        Disabled,
        NothingButMask,
        EverythingButMask
    }

    public enum ObjectType
    {
        Unknown,
        UIDefault,
        UIDefaultFont,
        SpriteDefault,
        MeshDefault,
        ParticleDefault,
        ScreenOverlay
    }

    public enum RenderMode
    {
        Grab,
        UnifiedGrab,
        Framebuffer
    }
}

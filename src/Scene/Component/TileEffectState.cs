/*
 * Lists the tile effect states: none, normal and flip.
 */
namespace FENVETIA.SlimeAI.Scene.Component
{
    public enum TileEffectState
    {
        None,
        Normal,
        Flip
    }
}

/*
 * Callback signature that passes the Tile whose effect has ended.
 */
namespace FENVETIA.SlimeAI.Scene.Component
{
    public delegate void TileEffectEndHandler(Tile self);
}

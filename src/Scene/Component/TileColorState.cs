/*
 * Lists the color states a tile can take: red, blue or none.
 */
namespace FENVETIA.SlimeAI.Scene.Component
{
    public enum TileColorState
    {
        red,
        blue,
        none
    }
}

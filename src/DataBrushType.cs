/*
 * Kinds of map data a brush can paint, trees through foliage.
 */
namespace Wish
{
	public enum DataBrushType
	{
		Tree,
		Farmable,
		Forage,
		Water,
        Decoration,
		Foliage
    }
}

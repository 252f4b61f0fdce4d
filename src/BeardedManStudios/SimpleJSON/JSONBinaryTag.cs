/*
 * Type tags for binary JSON nodes, numbered explicitly from 1 through 11.
 */
using System;

namespace BeardedManStudios.SimpleJSON
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,

		UIntValue = 8,
		UShortValue = 9,
		ShortValue = 10,
		ByteValue = 11,
	}
}

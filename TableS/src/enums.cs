/*
 * Enumerations for selection moves, cell value types and table part positions.
 */
using System;

namespace TableS
{
	public enum Direction
	{
		Left,
		Right,
		Up,
		Down,
		Home,
		End,
		Top,
		Bottom,
		PageUp,
		PageDown,
        CtrlHome,
        CtrlEnd,
        /// <summary>
        /// Enter and Tab are numbered apart from the cursor moves, at 20 and 21.
        /// </summary>
        Enter = 20,
        Tab
	};

	public enum ItemType
	{
		Int,
		Double,
		String,
        List
	};

    public enum TablePartPosition
    {
        Main,
        Top,
        Left,
        Corner
    };



}

/*
 * Declares menu enums for directional buttons, input axis sources, and the option sub-panels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public enum AxisButton
{
	Up,
	Down,
	Left,
	Right,
}

public enum AxisType
{
	JoyLeft,
	JoyRight,
	Cross
}

public enum SubPanel
{
	GraphicSubPanel,
	AudioSubPanel,
	ControlSubPanel,
	GameplaySubPanel
}

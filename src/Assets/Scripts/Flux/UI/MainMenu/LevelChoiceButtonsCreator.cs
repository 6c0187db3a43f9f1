/*
 * Defines serializable data for a level-selection button's name, sprites and optional manual
 * position, and for saved progress with option settings.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[System.Serializable]
struct LevelButton
{
	public string m_name;
	public Sprite m_sourceImage;
	public Sprite m_highlighted;
	public bool m_useManualPos;
	public Vector2 m_pos;
}

[System.Serializable]
struct Savable
{
	public int m_unlockedLevel;
	public OptionSetting m_optionSetting;
}

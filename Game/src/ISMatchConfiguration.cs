/*
 * Holds the settings for the next match in one shared instance that is created on first access.
 * Its plain auto-properties keep their values until something overwrites them.
 */
using System;

public class ISMatchConfiguration
{
	public static ISMatchConfiguration SharedInstance
	{
		get
		{
			if (ISMatchConfiguration.instance == null)
			{
				ISMatchConfiguration.instance = new ISMatchConfiguration();
			}
			return ISMatchConfiguration.instance;
		}
	}

	public ISMatchConfiguration.MatchType Type { get; set; }

	public int AIIndex { get; set; }

	public bool IsTutorial { get; set; }

	public bool IsRandomAI { get; set; }

	public bool IsStartMenu { get; set; }

	public int NotesOpened { get; set; }

	private static ISMatchConfiguration instance;

	public enum MatchType
	{
		singleplayer,
		multiplayer
	}
}

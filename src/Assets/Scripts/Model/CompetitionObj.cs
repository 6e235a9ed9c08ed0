using System;
using System.Collections.Generic;

[Serializable]
public class CompetitionObj {
	public List<CompetitionMatchObj> matches;
	/// <summary>
	/// Index into matches; a negative value or one past the end means no current match.
	/// </summary>
	public int currentMatchIndex;

	// The match to play now, or null when every match has been played.
	public CompetitionMatchObj GetCurrentMatch() {
		if (matches != null && currentMatchIndex >= 0 && currentMatchIndex < matches.Count)
			return matches[currentMatchIndex];
		return null;
	}
}

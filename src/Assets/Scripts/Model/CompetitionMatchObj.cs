/*
 * One competition match: the two teams that face each other.
 */
using System;

[Serializable]
public class CompetitionMatchObj {
	public TeamObj player1;
	public TeamObj player2;
}

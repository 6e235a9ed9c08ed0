/*
 * A gym owner session: its status, its end time as a long, and the gym.
 */
using System;

[Serializable]
public class GymOwnerSessionObj {
	public string status;
	public long endDate;
	public GymObj Gym;
}

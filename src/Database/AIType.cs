// Set for the computer-played side of a competition match; 0 is the input controller's default.
public enum AIType : int
{
    Hard = 1
}

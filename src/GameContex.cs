/// <summary>
/// Static flags and counters shared by all scripts; Level.Build resets them.
/// </summary>
public class GameContex
{
	public static bool isSupperMario, isShooting, isShield;
	public static int curLevel = 1, nextLevel, numLifes = 6, numCoin, numScore;
}

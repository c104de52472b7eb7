/// <summary>
/// Letter points used by WordSource, indexed from 'a'; the same table as EnglishWordProvider.POINTS.
/// </summary>
public static class Bigrams {
	public static readonly int[] POINTS = new int[] { 2, 6, 5, 6, 1, 10, 7, 7, 2, 38, 9, 3, 5, 3, 2, 5, 50, 3, 3, 3, 4, 16, 11, 50, 14, 27 };
}

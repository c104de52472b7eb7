using UnityEngine;

public class EnglishWordProvider : WordProvider
{
    //                                    A, B, C, D, E, F, G, H, I,  J, K, L, M, N, O, P,  Q, R, S, T, U, V,  W, X,  Y,  Z
    public int[] POINTS = new int[] { 2, 6, 5, 6, 1, 10, 7, 7, 2, 38, 9, 3, 5, 3, 2, 5, 50, 3, 3, 3, 4, 16, 11, 50, 14, 27 };

    public override int getPoints (string letters) {
        if (letters == null || letters.Length == 0) {
            return 0;
        }
        else {
            int points = 0;

            char[] characters = letters.ToLower ().ToCharArray ();
            for (int i = 0; i < characters.Length; i++) {
                // 97 is 'a'. Characters outside a–z, such as the wildcard "?", add nothing. For
                // example, "cab" scores 5 + 2 + 6 = 13.
                int charIndex = characters [i] - 97;
                if (charIndex >= 0 && charIndex < POINTS.Length) {
                    points += POINTS [charIndex];
                }
            }
            return points;
        }
    }
}

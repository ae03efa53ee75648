/*
 * Helpers that set UI alpha and y position, plus an in-place array shuffle.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
    private static readonly System.Random _random = new System.Random();

    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        // Color is a struct returned by value, so it is copied, changed and assigned back.
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    public static void SetAlpha(this Graphic[] graphics, float alpha)
    {
        foreach (Graphic graphic in graphics)
            graphic.SetAlpha(alpha);
    }

    public static void SetYPosition(this RectTransform rect, float y)
    {
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, y);
    }

    // Fisher-Yates, in place.
    public static void Shuffle<T>(this T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            // j is drawn from 0 to i inclusive, so an element may stay put. Arrays of length 0 or
            // 1 are left unchanged.
            int j = _random.Next(i + 1);
            (array[i], array[j]) = (array[j], array[i]);
        }
    }
}

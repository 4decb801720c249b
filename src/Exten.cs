/*
 * Shuffles lists in place with a Fisher–Yates swap working from the end. Shuffle1 reseeds with a
 * fixed seed on each call, so lists of equal length get the same permutation every time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class Exten
{
    private static System.Random rng = new System.Random();
    private static System.Random seededRng = new System.Random(90);
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // For 3 items, n=2 swaps index 2 with a random index 0–2, then n=1 swaps index 1 with
            // 0–1. Empty and one-item lists are left unchanged.
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static void Shuffle1<T>(this IList<T> list)
    {
        seededRng = new System.Random(90);
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = seededRng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}

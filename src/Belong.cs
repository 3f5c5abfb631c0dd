/*
 * Serializable unit sides, valued friendly 1, enemy 2 and neutral 3.
 */
using System;

[Serializable]
public enum Belong
{
    friendly = 1,
    enemy,
    neutral
}

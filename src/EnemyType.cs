/*
 * Serializable enemy kinds, valued boss 1, machine 2 and human 3.
 */
using System;

[Serializable]
public enum EnemyType
{
    boss = 1,
    machine,
    human
}

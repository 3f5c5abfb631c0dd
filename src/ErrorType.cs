/*
 * Serializable result kinds, numbered from relogin at 0 to queuing at 5.
 */
using System;

/// <summary>
/// 提示类型2
/// </summary>
[Serializable]
public enum ErrorType
{
    relogin,
    success,
    serverError,
    cheat,
    retry,
    queuing
}

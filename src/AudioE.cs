/*
 * Serializable audio keys, where EN_footstep is 0 and EN_BT_zombi is 1.
 */
using System;
[Serializable]
public enum AudioE
{
    EN_footstep,
    EN_BT_zombi
}

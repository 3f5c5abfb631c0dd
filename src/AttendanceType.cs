/// <summary>
/// Attendance kinds, where normal is 1 and special follows as 2.
/// </summary>
public enum AttendanceType
{
    normal = 1,
    special
}

using UnityEngine;

/// <summary>
/// The outermost spots of a map, kept as its spots are seen one by one: the leftmost, rightmost,
/// highest and lowest by local position. A destroyed spot reads as null and gives way to the next
/// one seen.
/// </summary>
public class OutermostSpots<T> where T : Component
{
    public T left;
    public T right;
    public T up;
    public T down;

    public void Add(T spot)
    {
        Vector3 position = spot.transform.localPosition;
        if (left == null || position.x < left.transform.localPosition.x)
        {
            left = spot;
        }
        if (right == null || position.x > right.transform.localPosition.x)
        {
            right = spot;
        }
        if (up == null || position.y > up.transform.localPosition.y)
        {
            up = spot;
        }
        if (down == null || position.y < down.transform.localPosition.y)
        {
            down = spot;
        }
    }
}

/// <summary>
/// A callback type that takes all of its arguments as one object array.
/// </summary>
public delegate void ActionArgs(object[] args);

/// <summary>
/// Adds a static Instance per concrete type T on top of _tBaseUIElement. Awake sets it after the
/// base setup, and OnDestroy clears it, so the most recently awakened object of each type wins.
/// </summary>
public abstract class _tBaseUIInstance<T> : _tBaseUIElement<T> where T : _tBaseUIInstance<T>
{
    public static T Instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    public override void Awake()
    {
        base.Awake();
        // The instance is stored only after base.Awake has run, so it is already set up when other
        // code reaches it through Instance.
        _instance = this as T;
    }

    public override void OnDestroy()
    {
        _instance = null;
        base.OnDestroy();
    }
   
    private static T _instance;
}

using UnityEngine;

/// <summary>
/// Base of the game's windows: shows and hides its window object.
/// </summary>
public class WindowController : MonoBehaviour
{
    [SerializeField] protected GameObject window = null;

    protected virtual void Awake() { }

    public virtual void Show()
    {
        window.SetActive(true);
    }

    public virtual void Hide()
    {
        window.SetActive(false);
    }
}

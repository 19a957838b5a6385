using UnityEngine;

/// <summary>
/// The pause panel: shown over the battle window, its continue button resumes the battle.
/// </summary>
public class UIPause : MonoBehaviour
{
    public static UIPause Instance;

    private GameObject mWindow;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the panel over _window (the object carrying UIPlayWindow) and stops the battle's clock.
    /// </summary>
    public void Show(GameObject _window)
    {
        mWindow = _window;
        gameObject.SetActive(true);
        Time.timeScale = 0;
    }

    /// <summary>
    /// The continue button: hides the panel, starts the battle's clock again and brings the camera
    /// back behind the plane.
    /// </summary>
    public void OnContinue()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1;
        mWindow.GetComponent<UIPlayWindow>()._logic.StartToinit();
    }
}

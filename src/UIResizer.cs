using UnityEngine;

/// <summary>
/// Watches the screen size and raises UIResize whenever it changes, so UI scripts can lay
/// themselves out again.
/// </summary>
public class UIResizer : MonoBehaviour
{
    //Событие изменения размеров экрана
    public static event System.Action UIResize;

    //Последние известные размеры экрана
    private int _width;
    private int _height;

    void Start()
    {
        _width = Screen.width;
        _height = Screen.height;
    }

    void Update()
    {
        //Если размеры экрана изменились, сообщить подписчикам
        if (Screen.width != _width || Screen.height != _height)
        {
            _width = Screen.width;
            _height = Screen.height;
            UIResize?.Invoke();
        }
    }
}

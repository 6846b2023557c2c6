using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages the easel and the menu; the state is static so OnPic can call CheckDistance without
/// holding a reference.
/// </summary>
public class MenuController : MonoBehaviour
{
    //Игровые объекты
    public static PlayerController _player;
    public static GameObject _drawPanel;
    public static GameObject _newPicture;
    public static GameObject _menuPanel;

    /// <summary>
    /// This is the transform of the object carrying MenuController, which is used as the easel
    /// position.
    /// </summary>
    private static Transform _transform;
    void Start()
    {
        //Инициализация полей
        _player = FindObjectOfType(typeof(PlayerController)) as PlayerController;
        // GameObject.Find only sees active objects, so the panels must be active in the scene at
        // load; each is hidden right after it is found.
        _drawPanel = GameObject.Find("DrawPanel");
        _drawPanel.SetActive(false);
        _newPicture = GameObject.Find("NewPicture");
        _newPicture.SetActive(false);
        _menuPanel = GameObject.Find("MenuPanel");
        _menuPanel.SetActive(false);
        _transform = this.transform;

    }

    void Update()
    {
    }
    /// <summary>
    /// Проверка дистанции(в 3-х единицах) между игроком и мольбертом
    /// </summary>
    public static void CheckDistance()
    {
        // The player must be within 3 units of the easel for the "new picture" prompt to appear; a
        // distance is never negative, so the Abs has no effect.
        if (Mathf.Abs(Vector3.Distance(_player._transform.position, _transform.position)) <= 3)
        {
            _newPicture.SetActive(true);
        }

    }
    /// <summary>
    /// Рисование картины
    /// </summary>
    public void NewPic()
    {
        // The prompt is hidden so it cannot be pressed again while the player is walking to the
        // easel.
        _newPicture.SetActive(false);

        //Новая точка целевого перемещения
        Vector3 position = new Vector3(_transform.position.x + 1, 0, _transform.position.z);
        //Задать пункт целевого движения
        _player._agent.destination = position;
        //Дойти до точки рисования
        PlayerController.goToDraw = true;
        //Включить корутину перемещения в пункт целевого движения
        StartCoroutine(GoToDrawPoint(position));
    }
    /// <summary>
    /// Корутина движения в пункт назначения
    /// </summary>
    /// <param name="tPos"></param>
    /// <returns></returns>
    IEnumerator GoToDrawPoint(Vector3 tPos)
    {
        //Если вектор ссылается в точку дальше 0.1 единицы
        while (Vector3.Distance(tPos, _player._transform.position) > 0.1)
        {
            // Waits until the agent is within 0.1 of the spot; if it can never reach that point,
            // this loop never ends.
            yield return null;
        }
        //Поворачиваться в направлении 270 градусов до тех пор, пока разница между этим значением и значением фактически не будет равна 3 градусам
        while (Mathf.Abs(_player._transform.eulerAngles.y - 270) > 3)
        {
            //Если > 270, то конечное значение < 270, если < 270 то конечное значение > 270
            if (_player._transform.eulerAngles.y <= 270)
                _player._transform.eulerAngles += new Vector3(0, 2, 0);
            else
                _player._transform.eulerAngles -= new Vector3(0, 2, 0);
            // The heading is changed by hand, so the agent's own rotation may also act on it at
            // the same time.
            yield return null;
        }
        //Персонаж не двигается
        PlayerController.goToDraw = false;
        //Нажата кнопка режима рисования
        PlayerController.drawProcess = true;
        //Активация панели рисования
        _drawPanel.SetActive(true);
   

    }
    /// <summary>
    /// Кнопка готовности(по завершению рисования)
    /// </summary>
    public void ReadyButton()
    {
        _drawPanel.SetActive(false);
        // Clearing drawProcess makes the camera zoom out and turns the hand IK off.
        PlayerController.drawProcess = false;
    }
    /// <summary>
    /// Активирует/деактивирует меню
    /// </summary>
    public void MenuEnabler()
    {
        _menuPanel.SetActive(!_menuPanel.activeSelf);
    }

    /// <summary>
    /// Главное меню
    /// </summary>
    public void MainMenu()
    {
        // Loads scene build index 1.
        SceneManager.LoadScene(1);
    }
    /// <summary>
    /// Отмена, возврат в игровую сцену
    /// </summary>
    public void Back()
    {
        _menuPanel.SetActive(false);
    }
}

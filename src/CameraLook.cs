using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 *  Класс, контролирующий поведение камеры
 *  Следует за игроком на определенном расстоянии
 *  Приближает к себе при рисовании
 */
public class CameraLook : MonoBehaviour
{
    //Указатель на цель, за которой следим
    public Transform target;

    private Transform _camera;

    //Указатель на камеру
    public Camera _mainCamera;

    //Переменные для отдаления камеры
    public static bool zoomIn = false;
    /// <summary>
    /// Static flags, so every CameraLook shares them; they stop a zoom coroutine from starting
    /// again every frame.
    /// </summary>
    public static bool zoomOut = false;


    void Start()
    {

        //Инициализация компонентов для дальнейшей работы
        _camera = transform;
        _mainCamera = _camera.GetComponent<Camera>();
        // The flags are static, so they are cleared in case a zoom was cut off by leaving the scene.
        zoomIn = false;
        zoomOut = false;


    }





    /// <summary>
    /// LookAt runs first, then the yaw is clamped, so the camera follows the hero only within the
    /// 250 to 280 degree band.
    /// </summary>
    void Update()
    {
        //Поворот камеры таким образом, чтобы всегда быть нацеленным на героя
        _camera.LookAt(target, Vector3.up);
        //Камера не должна перемещаться за пределы определенного угла вращения
        if (_camera.localRotation.eulerAngles.y >= 280)
        {
            // Only the yaw is replaced; pitch and roll from LookAt are kept.
            _camera.eulerAngles = new Vector3(_camera.localRotation.eulerAngles.x, 280, _camera.localRotation.eulerAngles.z);
        }
        else if (_camera.localRotation.eulerAngles.y <= 250)
        {
            _camera.eulerAngles = new Vector3(_camera.localRotation.eulerAngles.x, 250, _camera.localRotation.eulerAngles.z);
        }
        //Если нажата кнопка рисования, то включаем корутину приближения
        if (PlayerController.drawProcess == true && !zoomIn)
        {
            zoomIn = true;
            // ZoomIn never clears zoomIn, so it runs once per painting session; ZoomOut clears
            // both flags when it finishes.
            StartCoroutine(ZoomIn());
        }
        //В противном случае - отдаления
        else if (!zoomOut && PlayerController.drawProcess == false)
        {
            zoomOut = true;
            StartCoroutine(ZoomOut());
        }


    }
    /// <summary>
    /// Камера приближается на некоторое количество единиц, пока не достигнет предельного значения
    /// </summary>
    /// <returns>null</returns>
    IEnumerator ZoomIn()
    {
        // At 0.25 degrees per frame, going from 60 to 30 takes 120 frames, which is about 2
        // seconds at 60 fps; it stops early when painting ends, so ZoomOut does not fight it.
        while (_mainCamera.fieldOfView > 30 && PlayerController.drawProcess)
        {
            _mainCamera.fieldOfView -= 0.25f;
            yield return null;
        }
    }
    /// <summary>
    /// Камера отдаляется на некоторое количество единиц, пока не достигнет предельного значения
    /// </summary>
    /// <returns></returns>
    IEnumerator ZoomOut()
    {
        while (_mainCamera.fieldOfView < 60)
        {
            _mainCamera.fieldOfView += 0.25f;
            yield return null;
        }
        // Both flags are cleared only after the field of view is back at 60, so a new zoom-in
        // cannot start during a zoom-out.
        zoomOut = false;
        zoomIn = false;
    }
}

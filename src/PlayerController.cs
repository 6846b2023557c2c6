using UnityEngine;
using UnityEngine.AI;
/// <summary>
/// The player character: it walks to tapped terrain points and, while painting, moves its right
/// hand toward the brush target.
/// </summary>
public class PlayerController : MonoBehaviour
{
    //Компонент перемещения
    public NavMeshAgent _agent;
    //Компонент анимации
    public Animator _animator;
    //Трансформ
    public Transform _transform;
    //Обычная камера
    public Camera _mainCamera;
    //Компонент карты
    public GameObject _terrain;
    //Целевой трансформ руки
    public Transform _handTarget;

    public Transform _picPlane;
    //Переменные движения к холсту для рисования
    public static bool goToDraw = false;
    /// <summary>
    /// Static state shared with MenuController and CameraLook: goToDraw is set while walking to the
    /// easel, and drawProcess while painting.
    /// </summary>
    public static bool drawProcess = false;




    void Start()
    {
        //Инициализация компонентов
        _agent = GetComponent<NavMeshAgent>();
        _animator = GetComponent<Animator>();
        _transform = transform;
        _mainCamera = Camera.main;
        // The flags are static, so a scene loaded again must not start in the middle of a walk to
        // the easel or of a painting.
        goToDraw = false;
        drawProcess = false;
        // Finds the terrain, the hand target and the picture plane by name; each must exist and be
        // active in the scene.
        _terrain = GameObject.Find("Terrain");
        _handTarget = GameObject.Find("handTarget").transform;
        _picPlane = GameObject.Find("picPlane").transform;
    }


    void Update()
    {
        //Анимация перемещения для компонента AI
        _animator.SetFloat("speed", _agent.velocity.magnitude);
    }
    /// <summary>
    /// Установить пункт движения
    /// </summary>
    /// <param name="_target">Вектор конечного местоположения</param>
    public void SetDestination(Vector2 _target)
    {
        //Если в режиме рисования, то забыть про перемещение
        if (goToDraw == true)
            return;

        //Луч перемещения
        Ray ray = _mainCamera.ScreenPointToRay(_target);

        // Only hits within 100 units are used, and only a hit on the terrain object becomes a
        // destination.
        if (Physics.Raycast(ray, out RaycastHit hit, 100))
        {
            //Если поверхность соответствует текстуре карты, то разрешить перемещение в этот вектор
            if (hit.collider.gameObject.Equals(_terrain))
            {
                _agent.destination = hit.point;
            }
        }

    }

    /// <summary>
    /// Целевой трансформ поднятия руки
    /// </summary>
    /// <param name="_nX">X моменталки перемещения</param>
    /// <param name="_nY">Y моменталки перемещения</param>
    public void HandTrgPos(float _nX, float _nY)
    {
        //переходники для удобства ввода параметров
        float nX = _nX / 300 - 0.65f;
        float nY = 1 * (_nY / 400) - 0.75f;
        //Изменить целевой трансформ
        _handTarget.localPosition = new Vector3(_handTarget.localPosition.x, nY, nX);
    }

    /// <summary>
    /// Управление анимацией рисования
    /// </summary>
    private void OnAnimatorIK()
    {
        //Если в режиме рисования, то включить ее
        if (drawProcess == true)
        {
            // A weight of 1 makes the IK fully override the animated right hand; 0 gives it back
            // to the animation.
            _animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
            _animator.SetIKPosition(AvatarIKGoal.RightHand, _handTarget.position);
        }
        else
        {
            _animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
        }
    }


}

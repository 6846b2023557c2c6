using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
/// <summary>
/// Wandering visitor: waits a random time, picks a random point in a fixed area of the park and
/// walks to it.
/// </summary>
public class AI_Controller : MonoBehaviour
{
    //Указатели на компоненты
    public Transform _transform;
    public NavMeshAgent _agent;
    public Vector3 _nextPoint;
    public Animator _animator;
    /// <summary>
    /// Guards against starting a second NewPoint coroutine while one is still waiting.
    /// </summary>
    private bool _isWorked = false;


    void Start()
    {
        //Инициализируем компоненты
        _agent = GetComponent<NavMeshAgent>();
        _transform = transform;
        _animator = GetComponent<Animator>();

        _isWorked = true;
        StartCoroutine(NewPoint());
    }
    private void Update()
    {
        //Проверяем, бездействует ли объект - если да, то начинаем корутину
        _animator.SetFloat("speed", _agent.velocity.magnitude);
        // An agent moving slower than 0.1 counts as idle; the flag stops a new coroutine from
        // starting every frame.
        if (_agent.velocity.magnitude < 0.1f && !_isWorked)
        {
            _isWorked = true;
            StartCoroutine(NewPoint());
        }
    }
    public IEnumerator NewPoint()
    {
        // A random pause of 0 to 5 seconds keeps visitors from all moving at the same moment.
        yield return new WaitForSeconds(Random.Range(0f, 5f));
        //Выбираем новую точку на вектор меша navMesh 
        _nextPoint = new Vector3(Random.Range(4, 25), 0, Random.Range(32, 75));
        //Перемещаем к ней
        _agent.destination = _nextPoint;
        // The agent needs time to build up speed; clearing the flag at once would let Update see
        // near-zero velocity and pick a new point straight away.
        yield return new WaitForSeconds(2f);
        _isWorked = false;

    }
    
}

using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// Passes clicks on the terrain to the player as move commands.
/// </summary>
public class TerrainTouch : MonoBehaviour,IPointerClickHandler
{
    //Указатель на контроллер
    public PlayerController _playerController;
    void Start()
    {           
        _playerController = FindObjectOfType(typeof(PlayerController)) as PlayerController;




    }

    
    void Update()
    {
        
    }
    
    /// <summary>
    /// Объект нажат
    /// </summary>
    /// <param name="eventData">Все данные для нажатия</param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // The screen position goes to the player, which turns it into a ray from the main camera.
        _playerController.SetDestination(eventData.position);
    }
}

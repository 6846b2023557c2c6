using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Clickable canvas in the world; a click on it shows the painting prompt only if the player is
/// close enough.
/// </summary>
public class OnPic : MonoBehaviour, IPointerClickHandler
{
    
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
    /// <summary>
    /// Действия при нажатии мыши
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        //Если выбран холст, то проверить дистанцию до холста
        if (eventData.pointerCurrentRaycast.gameObject.Equals(this.gameObject))
        {

            MenuController.CheckDistance();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// Colour swatch on the paint panel; clicking it picks the brush colour and moves the red frame to
/// it.
/// </summary>
public class ColorPick : MonoBehaviour, IPointerClickHandler
{
    public Transform colorsPanel;
    public Color color;
    /// <summary>
    /// This static list is shared by all swatches and lives longer than one scene, so Start refills it.
    /// </summary>
    public static List<Image> colors = new List<Image>();
    public Image colorPrefab;
    public Image border;
    public static ColorPick selectedColor;

    //Скрипт рисования
    public ProectionDraw drawScript;

    private void Start()
    {
        //Найти скрипт рисования
        drawScript = FindObjectOfType(typeof(ProectionDraw)) as ProectionDraw;
        //Получить компонент рамки
        border = this.transform.parent.GetComponent<Image>();
        //Получить компонент изображения
        colorPrefab = this.gameObject.GetComponent<Image>();
       
        // The swatch shows the colour set in the inspector.
        colorPrefab.color = color;
        //Задать рамка по умолчанию
        border.color = Color.grey;
        //Добавить в список цветов
        ColorPick[] list = FindObjectsOfType(typeof(ColorPick)) as ColorPick[];
        Debug.Log(list);
        // Every swatch runs this search, so the list is emptied first: each Image of this scene is
        // then in it once, and none of a scene that was unloaded stays.
        colors.Clear();
        foreach (ColorPick i in list)
        {
            colors.Add(i.GetComponent<Image>());
        }

    }

    /// <summary>
    /// Обновление цветов при клике
    /// </summary>
    public void UpdateColors()
    {
        foreach (Image col in colors)
        {
            //Если не нажатый цвет, то рамка - серая
            if (!col.Equals(selectedColor.colorPrefab))
                col.GetComponent<ColorPick>().border.color = Color.grey;
        }
    }

    /// <summary>
    /// Пользователь нажал на цвет
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        selectedColor = this;
        selectedColor.border.color = Color.red;
        drawScript.brushColor = selectedColor.color;
        // The brush texture is rebuilt at the current radius because its pixels hold the old
        // colour.
        drawScript.SetBrush(drawScript.r);

        // UpdateColors runs after selectedColor is assigned, so only the clicked swatch keeps the
        // red frame.
        UpdateColors();
    }
    private void Update()
    {
       

    }

}

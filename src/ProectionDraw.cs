using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Paints into the canvas texture by stamping a round brush along the line between the last and
/// current pointer positions.
/// </summary>
public class ProectionDraw : MonoBehaviour, IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    //Полотно(картина)
    public Image _canvas;
    //Лист рисования
    public Image mask;
    //Радиус мазка
    public int r;
    //Текстура радиуса мазка
    public Texture2D _pixCircle;
    //Текстура полотна
    public Texture2D tex;
    //Цвет кисти
    public Color brushColor;
    //Указатель на PlayerController
    public PlayerController _pController;
    //Используется для глобальной передачи данных
    private PointerEventData globalData;
    //Пользователь управляет курсором
    private bool onCanvas = false;
    //Старые данные курсора
    private float oldX;
    private float oldY;
    //Новые данные курсора
    private float newX;
    private float newY;
    //Пользователь управляет 
    private bool draving = false;
    //Данные поиска границ рисования
    private int lDX;
    private int lDY;
    //Первый старт
    private bool firstTime = true;
    //Цвета мазков
    private Color[] _pixColors;

    void Start()
    {
        //Первоначальный расчет границ 
        lDX = Mathf.RoundToInt(mask.rectTransform.anchoredPosition.x - mask.rectTransform.sizeDelta.x / 2);
        // Divides by 2 after the integer rounding, so an odd difference is truncated; the bottom
        // margin assumes the mask is centred vertically.
        lDY = Mathf.RoundToInt(Screen.height - mask.rectTransform.sizeDelta.y) / 2;
        // The canvas texture must be readable, because it is written to with SetPixels.
        tex = _canvas.mainTexture as Texture2D;
        Clear();
        // The brush is built after Clear, at the inspector radius and colour.
        SetBrush(r);

    }
    /// <summary>
    /// Установить радиус мазка
    /// </summary>
    /// <param name="_r">Радиус мазка</param>
    public void SetBrush(float _r)
    {
        r = (int)_r;
        // The brush texture is 2r by 2r, but the loops below go from -r to r, so writes at index
        // 2r fall outside it.
        _pixCircle = new Texture2D(2 * r, 2 * r, TextureFormat.ARGB32, false);
        //От точки центра до края мазка
        for (int y = -r; y <= r; y++)
        {
            //От точки центра до края мазка
            for (int x = -r; x <= r; x++)
            {
                // The whole square is first filled with white; white marks pixels that are not
                // part of the brush.
                _pixCircle.SetPixel(r + x, r + y, Color.white);

            }
            //Сделать для всех точек внутри матрицу мазка
            int px = (int)System.Math.Sqrt((r * r) - y * y);
            for (int x = -px; x < px; x++)
            {
                _pixCircle.SetPixel(r + x, r + y, brushColor);
            }
        }
        // The mask is read once here, so a colour change needs SetBrush to run again.
        _pixColors = _pixCircle.GetPixels();
    }
    /// <summary>
    /// Перемещение курсором мышки(моменталка)
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerCurrentRaycast.gameObject)
        {
            //События, касающиеся только полотна
            if (eventData.pointerCurrentRaycast.gameObject.Equals(_canvas.gameObject))
            {

                // Converts the screen position to canvas coordinates with the mask's lower-left
                // corner and a fixed offset of 50, 100.
                Vector2 nPos = eventData.pointerCurrentRaycast.screenPosition - new Vector2(lDX, lDY) + new Vector2(50, 100);
                newX = nPos.x;
                newY = nPos.y;

                //Изменить руку в соответствии с текущей позицией курсора
                _pController.HandTrgPos(newX, newY);


                // At the start of a new stroke, the old point is set to the current one so no line
                // is drawn from the previous stroke.
                if (firstTime)
                {
                    firstTime = false;
                    oldX = newX;
                    oldY = newY;
                }
                //Если точки изменения не равны
                if (newX != oldX || newY != oldY)
                {
                    //Найти разницу между точками
                    int dX = (int)(newX - oldX);
                    int dY = (int)(newY - oldY);
                    //Если координата меняющейся точки Х меньше координаты текущей точки, то нарастить серию мазков вдоль оси Х
                    if (oldX <= newX)
                    {

                        // Steps in X by the brush radius so the stamps overlap; if r is 0, this
                        // loop never ends.
                        for (int dx = (int)oldX; dx <= newX; dx += r)
                        {
                            //Расчет у координат
                            int dy = (int)(oldY + dY * (dx - oldX) / (dX));
                            //Если текущие координаты помещаются в холст
                            if (dy >= r && dy <= tex.height - r && dx >= r && dx <= tex.width - r)
                            {
                                //Созаем матрицу цветов мазка по данным точкам
                                Color[] pixs = tex.GetPixels(dx - r, dy - r, _pixCircle.width, _pixCircle.height);
                                for (int i = 0; i < pixs.Length; i++)
                                {
                                    // Brush pixels take the brush colour, and the rest keep the
                                    // canvas colour; if the brush colour is white, the whole
                                    // square is painted white.
                                    if (!_pixColors[i].Equals(Color.white))
                                        pixs[i] = brushColor;
                                    else
                                    {
                                        if (brushColor.Equals(Color.white))
                                            pixs[i] = brushColor;
                                    }
                                }
                                tex.SetPixels(dx - r, dy - r, _pixCircle.width, _pixCircle.height, pixs);
                                // Apply uploads the texture to the GPU after every stamp, so long
                                // strokes cost one upload per step.
                                tex.Apply();

                            }



                        }
                    }
                    else
                    {
                        // Same stamping as above, walking from right to left.
                        for (int dx = (int)oldX; dx > newX; dx -= r)
                        {
                            int dy = (int)(oldY + dY * (dx - oldX) / (dX));
                            if (dy >= r && dy <= tex.height - r && dx >= r && dx <= tex.width - r)
                            {
                                Color[] pixs = tex.GetPixels(dx - r, dy - r, _pixCircle.width, _pixCircle.height);
                                for (int i = 0; i < pixs.Length; i++)
                                {
                                    if (!_pixColors[i].Equals(Color.white))
                                        pixs[i] = brushColor;
                                    else
                                    {
                                        if (brushColor.Equals(Color.white))
                                            pixs[i] = brushColor;
                                    }
                                }
                                tex.SetPixels(dx - r, dy - r, _pixCircle.width, _pixCircle.height, pixs);
                                tex.Apply();
                            }


                        }
                    }
                    //Если координата меняющейся точки Y меньше координаты текущей точки, то нарастить серию мазков вдоль оси Y
                    if (oldY <= newY)
                    {
                        // Covers steep strokes by stepping in Y; when dY is 0, the division gives
                        // NaN or an infinity, and the bounds check below skips that stamp.
                        for (int dy = (int)oldY; dy <= newY; dy += r)
                        {
                            int dx = (int)(oldX + dX * (dy - oldY) / (dY));
                            if (dy >= r && dy <= tex.height - r && dx >= r && dx <= tex.width - r)
                            {
                                Color[] pixs = tex.GetPixels(dx - r, dy - r, _pixCircle.width, _pixCircle.height);
                                for (int i = 0; i < pixs.Length; i++)
                                {
                                    if (!_pixColors[i].Equals(Color.white))
                                        pixs[i] = brushColor;
                                    else
                                    {
                                        if (brushColor.Equals(Color.white))
                                            pixs[i] = brushColor;
                                    }
                                }
                                tex.SetPixels(dx - r, dy - r, _pixCircle.width, _pixCircle.height, pixs);
                                tex.Apply();
                            }


                        }
                    }
                    else
                    {
                        // Same stamping as above, walking downward.
                        for (int dy = (int)oldY; dy > newY; dy -= r)
                        {
                            int dx = (int)(oldX + dX * (dy - oldY) / (dY));
                            if (dy >= r && dy <= tex.height - r && dx >= r && dx <= tex.width - r)
                            {
                                Color[] pixs = tex.GetPixels(dx - r, dy - r, _pixCircle.width, _pixCircle.height);
                                for (int i = 0; i < pixs.Length; i++)
                                {
                                    if (!_pixColors[i].Equals(Color.white))
                                        pixs[i] = brushColor;
                                    else
                                    {
                                        if (brushColor.Equals(Color.white))
                                            pixs[i] = brushColor;
                                    }
                                }

                                tex.SetPixels(dx - r, dy - r, _pixCircle.width, _pixCircle.height, pixs);
                                tex.Apply();
                            }

                        }
                    }

                }
                //Обновить старые данные
                oldX = nPos.x;
                oldY = nPos.y;
            }
        }
    }
    /// <summary>
    /// Курсор заходит в картину
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Enter");
        //Получить все данные
        globalData = eventData;

        OnDrag(eventData);
        //Задать переменную присутствия пользователя на полотне
        onCanvas = true;
    }
    /// <summary>
    /// Стирает всю картину
    /// </summary>
    public void Clear()
    {
        // Fills the whole texture with white, which matches the background the brush treats as
        // empty.
        Color[] colors = new Color[tex.width * tex.height];
        colors = System.Array.ConvertAll(colors, i => Color.white);
        tex.SetPixels(colors);
        tex.Apply();
    }
    /// <summary>
    /// Курсор выходит с картины
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        // The next entry starts a new stroke instead of joining on from the exit point.
        firstTime = true;
        onCanvas = false;
    }
    /// <summary>
    /// Бездействие пользователя(используется в силу глюков в OnDrag, присваивающего сверхмалые скорости курсору в режиме остановки рисования)
    /// </summary>
    private void FixedUpdate()
    {
        //Если курсор на карте, то совершать действия с последними принятыми данными
        if (onCanvas)
            OnDrag(globalData);
    }
    void Update()
    {
    }
}

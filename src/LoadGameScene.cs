using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// Loading screen: plays music, runs a fake progress bar and then loads scene 3.
/// </summary>
public class LoadGameScene : MonoBehaviour
{
    //Указатели на UI
    public Text loadingText;
    public Slider loadBar;
    //Время анимации
    [Range(0.001f, 0.01f)] public float animSpeed;
    //Музыка
    public AudioClip clip;
    //Интернет соединение
    public Image checkConnection;

    //Нужно ли ускорить анимацию
    private bool scaleUp = false;
    //Источник звука
    private AudioSource audioSource;
    void Start()
    {
        //Деактивировать информацю о соединении
        checkConnection.gameObject.SetActive(false);
        //Найти объект источника звука
        audioSource = FindObjectOfType(typeof(AudioSource)) as AudioSource;
        //Назначить клип
        audioSource.clip = clip;
        // Начать воспроизведение
        audioSource.Play();
        //Изменить размеры в соответствии с экраном
        ResizeUI();
        //Установить полосу загрузки на 0
        loadBar.value = 0;
        //Если количество запусков = 1 => сцена загружается не в первый раз
        if (PlayerPrefs.GetInt("StartsCount") == 1)
        {
            StartCoroutine(LoadProgress());

        }
        //В первый раз
        else
        {
            PlayerPrefs.SetInt("StartsCount", 1);
            StartCoroutine(LoadProgressSecond());

        }
       

    }
    //Начало отсчета события изменения UI 
    private void OnEnable()
    {
        // The handler is hooked up in OnEnable and removed in OnDisable, so a disabled loader
        // never gets resize events.
        UIResizer.UIResize += ResizeUI;
    }
    //Конец прослушивания
    private void OnDisable()
    {
        UIResizer.UIResize -= ResizeUI;
    }

    /// <summary>
    /// Анимация 
    /// </summary>
    void Update()
    {
        //Пока не дошли до размера 1.2, увеличивать
        if (scaleUp && loadingText.rectTransform.localScale.x < 1.2f)
        {
            loadingText.rectTransform.localScale += new Vector3(animSpeed, animSpeed, 0);
        }

        // Иначе уменьшить до 1
        else
        {
            scaleUp = false;
            loadingText.rectTransform.localScale -= new Vector3(animSpeed, animSpeed, 0);

            if (loadingText.rectTransform.localScale.x < 1f)
                scaleUp = true;
            
            
        }
    }
    /// <summary>
    /// Изменение положения UI
    /// </summary>
    public void ResizeUI()
    {
        //Поставить полосу загрузки в соответствии с размерами выводного окна
        loadBar.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width - Screen.width * 0.2f, Screen.height / 8);
        loadBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Screen.height / 8);

        //Поставить загрузочный текст в соответствии с размерами окна и полосы загрузки
        loadingText.rectTransform.sizeDelta = new Vector2(Screen.width / 4, Screen.height / 8);
        // The text is right-aligned to the bar and sits 1.2 text-heights above it.
        loadingText.rectTransform.anchoredPosition = new Vector2(loadBar.GetComponent<RectTransform>().anchoredPosition.x + loadBar.GetComponent<RectTransform>().sizeDelta.x / 2 - loadingText.rectTransform.sizeDelta.x / 2, loadBar.GetComponent<RectTransform>().anchoredPosition.y + loadingText.rectTransform.sizeDelta.y * 1.2f);



    }
    /// <summary>
    /// Полоса загрузки
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadProgress()
    {

        // 20 steps of 5 reach 100, with a fixed 5 second pause after the first step.
        loadBar.value += 5;
        yield return new WaitForSecondsRealtime(5f);
        while(loadBar.value<100)
        {
            loadBar.value += 5;
            // The integer Range(0,5) gives 0 to 4 seconds; real time is used so the wait ignores
            // timeScale.
            yield return new WaitForSecondsRealtime(Random.Range(0, 5));
        }
        
        SceneManager.LoadScene(3);
    }

    IEnumerator LoadProgressSecond()
    {
        while (loadBar.value < 100)
        {
            // The integer range gives steps of 0 to 9 and waits of 0 or 1 second, so the bar can
            // stall on zero steps.
            loadBar.value += Random.Range(0, 10);
            yield return new WaitForSecondsRealtime(Random.Range(0, 2));
        }

        // Scene 3 loads once the bar reaches 100, and the slider clamps the value at its maximum.
        SceneManager.LoadScene(3);
    }
    /// <summary>
    /// Выключение информации о соединении
    /// </summary>
    public void DisableCheckConnect()
    {
        checkConnection.gameObject.SetActive(false);
    }
    
}

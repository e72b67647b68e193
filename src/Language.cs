/*
 * Switches the UI between English and Russian and remembers the choice. Start fills two parallel
 * string tables whose index matches the slot in m_TextObject. It then reads the stored setting
 * from PlayerPrefs, where 0 means English and 1 means Russian. Because ResetLanguage flips the
 * language before applying it, Start stores the inverse of the saved choice first. Each
 * ResetLanguage call then toggles paired English and Russian objects, rewrites every text slot and
 * saves the new value.
 */
using UnityEngine;
using UnityEngine.UI;
public class Language : MonoBehaviour
{
    public GameManager m_GameManager;
    /// <summary>
    /// Current language: true means English. It holds the inverse of the real language between
    /// Start's pre-inversion and the ResetLanguage call that follows.
    /// </summary>
    public bool m_IsEng;
    public int m_IsEngInt;
    /// <summary>
    /// Paired by index with m_ObjectRus; for each index, only one object of the pair is active at a
    /// time.
    /// </summary>
    public GameObject[] m_ObjectEng;
    public GameObject[] m_ObjectRus;
    /// <summary>
    /// Slot i receives m_Eng[i] or m_Rus[i], so scene order must match the table indices.
    /// </summary>
    public Text[] m_TextObject;
    private string[] m_Eng;
    private string[] m_Rus;
    private int m_SizeText;
    private static string m_Language = "Language";

    private void Start()
    {
        // The tables hold 50 entries, but only indices 0 to 34 are filled; a text slot above 34
        // receives a null string.
        m_SizeText = 50;
        m_Eng = new string[m_SizeText];
        m_Rus = new string[m_SizeText];

        m_Rus[0] = "Жмите на этот значок вверху, чтобы открыть или закрыть меню.";
        m_Eng[0] = "Click on this icon at the top to open or close the menu.";

        m_Rus[1] = "Жмите на этот значок вверху, чтобы перемешать пузырьки.";
        m_Eng[1] = "Click on this icon at the top to stir the bubbles.";

        m_Rus[2] = "Больше не показывать правила.";
        m_Eng[2] = "Do not show the rules.";

        m_Rus[3] = "Войти в игру";
        m_Eng[3] = "Enter the game";

        m_Rus[4] = "Игровой режим";
        m_Eng[4] = "Game mode";

        m_Rus[5] = "Раунд";
        m_Eng[5] = "Round";

        m_Rus[6] = "Бесконечность";
        m_Eng[6] = "Infinity";

        m_Rus[7] = "Атмосфера";
        m_Eng[7] = "Ambience";

        m_Rus[8] = "Река";
        m_Eng[8] = "River";

        m_Rus[9] = "Лес";
        m_Eng[9] = "Forest";

        m_Rus[10] = "Ночь";
        m_Eng[10] = "Night";

        m_Rus[11] = "Убрать рекламу";
        m_Eng[11] = "Remove ads";

        m_Rus[12] = "Играть";
        m_Eng[12] = "Play";

        m_Rus[13] = "Выход";
        m_Eng[13] = "Quit the game";

        m_Rus[14] = "Следующий раунд";
        m_Eng[14] = "Next round";

        m_Rus[15] = "Открыть меню";
        m_Eng[15] = "Open menu";

        m_Rus[16] = "Выход";
        m_Eng[16] = "Quit the game";

        m_Rus[17] = "Выберите подходящий вариант";
        m_Eng[17] = "Select the appropriate option";

        m_Rus[18] = "Убрать рекламу на 2 месяца - 0,5$";
        m_Eng[18] = "Remove ads for 2 months - 0,5$";

        m_Rus[19] = "Убрать рекламу навсегда";
        m_Eng[19] = "To remove ads forever";

        m_Rus[20] = "Вернуться в меню";
        m_Eng[20] = "Back to menu";

        m_Rus[21] = "Вернуться в игру";
        m_Eng[21] = "Back in the game";

        m_Rus[22] = "Открыть меню";
        m_Eng[22] = "Open menu";

        m_Rus[23] = "Выход";
        m_Eng[23] = "Quit the game";

        m_Rus[24] = "Чтобы играть в бесконечном режиме, посмотрите, пожалуйста, рекламу или оплатите удаление рекламы!";
        m_Eng[24] = "To play infinity  mode, please look at ads or pay to remove ads!";

        m_Rus[25] = "Лучше посмотрю рекламу";
        m_Eng[25] = "I'd rather see ads";

        m_Rus[26] = "Убрать рекламу на 2 месяца - 0,5$";
        m_Eng[26] = "Remove ads for 2 months - 0,5$";

        m_Rus[27] = "Убрать рекламу навсегда";
        m_Eng[27] = "To remove ads forever";

        m_Rus[28] = "Вернуться в меню";
        m_Eng[28] = "Back to menu";

        m_Rus[29] = "Чтобы играть в бесконечном режиме, посмотрите, пожалуйста, рекламу или оплатите удаление рекламы!";
        m_Eng[29] = "To play infinity  mode, please look at ads or pay to remove ads!";

        m_Rus[30] = "Атмосфера";
        m_Eng[30] = "Ambience";

        m_Rus[31] = "Река";
        m_Eng[31] = "River";

        m_Rus[32] = "Лес";
        m_Eng[32] = "Forest";

        m_Rus[33] = "Ночь";
        m_Eng[33] = "Night";

        m_Rus[34] = "Головоломка";
        m_Eng[34] = "Puzzle";

        m_IsEngInt = 0;
        // GetInt returns 0 when the key has never been saved, so the first run starts in English.
        m_IsEngInt = PlayerPrefs.GetInt(m_Language);

        if (m_IsEngInt == 0)
        {
            m_IsEng = true;
        }
        else
        {
            m_IsEng = false;
        }

        // Pre-inverted because ResetLanguage flips first. For a stored 0: m_IsEng becomes true, is
        // inverted to false here, and ResetLanguage flips it back to true, giving English.
        m_IsEng = !m_IsEng;

        ResetLanguage();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each call switches to the other language. The Start call only restores the saved choice
    /// because of the pre-inversion.
    /// </summary>
    public void ResetLanguage()
    {
        m_IsEng = !m_IsEng;

        for (int i = 0; i < m_ObjectEng.Length; i++)
        {
            // Only the English slot is checked for a missing object; the Russian object at the
            // same index is switched along with it.
            if (m_ObjectEng[i])
            {
                m_ObjectEng[i].SetActive(m_IsEng);
                m_ObjectRus[i].SetActive(!m_IsEng);
            }
        }

        if (m_IsEng)
        {
            for (int i = 0; i < m_TextObject.Length; i++)
            {
                if (i == 34) Debug.Log(m_Eng[i] + " 34");

                if (m_TextObject[i])
                {
                    m_TextObject[i].text = m_Eng[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < m_TextObject.Length; i++)
            {
                if (m_TextObject[i])
                {
                    m_TextObject[i].text = m_Rus[i];
                }
            }
        }

        // Saves 0 for English and 1 for Russian, the same encoding Start reads.
        if (m_IsEng)
        {
            m_IsEngInt = 0;
        }
        else
        {
            m_IsEngInt = 1;
        }
        PlayerPrefs.SetInt(m_Language, m_IsEngInt);
    }
}

/*
 * Singleton that turns keys into English or Japanese text using eight serialized Word tables.
 * Awake seeds CurrentLanguage from the system language, then replaces it with any value previously
 * saved through ES2. Each Find method scans one table from the start. It returns the Japanese text
 * only when CurrentLanguage is exactly "Japanese" and the English text for every other value. It
 * returns the key itself when the key is empty, nothing matches, or the chosen text is empty.
 * ChangeLanguage switches the language and saves it in one step.
 */
using UnityEngine;

public class Localize : SingletonMonoBehaviour<Localize>
{
    // キーと翻訳を登録するクラス
    [System.Serializable]
    public class Word
    {
        /// <summary>
        /// Compared with string ==, which is ordinal and case-sensitive. The first matching entry
        /// in a table wins, so later entries with the same key are never reached.
        /// </summary>
        public string Key = string.Empty;
        [Multiline]
        public string English = string.Empty;
        [Multiline]
        public string Japanese = string.Empty;
    }

    [SerializeField]
    private Word[] word;
    [SerializeField]
    private Word[] chat;
    [SerializeField]
    private Word[] Name;
    [SerializeField]
    private Word[] Damage;
    [SerializeField]
    private Word[] Die;
    [SerializeField]
    private Word[] shop;
    [SerializeField]
    private Word[] Aisatu;
    [SerializeField]
    private Word[] EventNotice;

    // 現在の言語（初期値には英語を明記しておく）
    public string CurrentLanguage = "English";

    // awakeで言語設定読み込みを行う
    void Awake()
    {
        //保持
        if (this != Localize.Instance)
        {
            // Only this component is destroyed; a duplicate's GameObject and its other components
            // stay.
            Destroy(this);
            return;
        }

        //初回起動時は言語判定を行う
        CurrentLanguage = Application.systemLanguage.ToString();

        //読み込み
        LoadCurrentLanguage();



    }

    /// <summary>
    /// Looks up the general word table, and the key must be non-null. For example, with
    /// CurrentLanguage "French", a matching entry returns its English text; with "Japanese" it
    /// returns its Japanese text, falling back to the key if that text is empty.
    /// </summary>
    public string FindKey(string key)
    {
        // キーが空文字の場合は処理を抜ける
        if (key.Length <= 0)
        {
            return key;
        }

        Word word;
        // GetLength(0) on this one-dimensional array is simply its entry count.
        int len = this.word.GetLength(0);


        for (int i = 0; i < len; i++)
        {
            word = this.word[i];
            // 一致する検索キーがあれば、言語に合わせて言葉を返す
            if (word.Key == key)
            {
                // Any language name other than "Japanese", such as a system value "Chinese", takes
                // the English branch.
                if (CurrentLanguage != SystemLanguage.Japanese.ToString())
                {
                    if (string.IsNullOrEmpty(word.English))
                    {
                        return key;
                    }
                    return word.English;
                }
                else
                {
                    if (string.IsNullOrEmpty(word.Japanese))
                    {
                        return key;
                    }
                    return word.Japanese;
                }
            }
        }

        // 一致するが無かった




        // キーをそのまま返すことでエラーを明示する
        return key;
    }

    /// <summary>
    /// Same lookup over the chat table, except that a Japanese result is also written to the log
    /// before it is returned.
    /// </summary>
    public string FindChat(string key)
    {
        // キーが空文字の場合は処理を抜ける
        if (key.Length <= 0)
        {
            return key;
        }

        Word word;
        int len = chat.GetLength(0);


        for (int i = 0; i < len; i++)
        {
            word = chat[i];
            // 一致する検索キーがあれば、言語に合わせて言葉を返す
            if (word.Key == key)
            {
                if (CurrentLanguage != SystemLanguage.Japanese.ToString())
                {
                    if (string.IsNullOrEmpty(word.English))
                    {
                        return key;
                    }
                    return word.English;
                }
                else
                {
                    if (string.IsNullOrEmpty(word.Japanese))
                    {
                        return key;
                    }
                    Debug.Log(word.Japanese);
                    return word.Japanese;
                }
            }
        }
        // キーをそのまま返すことでエラーを明示する
        return key;
    }

    /// <summary>
    /// Same lookup over the shop table.
    /// </summary>
    public string FindShop(string key)
    {
        // キーが空文字の場合は処理を抜ける
        if (key.Length <= 0)
        {
            return key;
        }

        Word word;
        int len = shop.GetLength(0);


        for (int i = 0; i < len; i++)
        {
            word = shop[i];
            // 一致する検索キーがあれば、言語に合わせて言葉を返す
            if (word.Key == key)
            {
                if (CurrentLanguage != SystemLanguage.Japanese.ToString())
                {
                    if (string.IsNullOrEmpty(word.English))
                    {
                        return key;
                    }
                    return word.English;
                }
                else
                {
                    if (string.IsNullOrEmpty(word.Japanese))
                    {
                        return key;
                    }
                    return word.Japanese;
                }
            }
        }

        // キーをそのまま返すことでエラーを明示する
        return key;
    }

    /// <summary>
    /// Same lookup over the Name table.
    /// </summary>
    public string FindName(string key)
    {
        // キーが空文字の場合は処理を抜ける
        if (key.Length <= 0)
        {
            return key;
        }

        Word word;
        int len = Name.GetLength(0);


        for (int i = 0; i < len; i++)
        {
            word = Name[i];
            // 一致する検索キーがあれば、言語に合わせて言葉を返す
            if (word.Key == key)
            {
                if (CurrentLanguage != SystemLanguage.Japanese.ToString())
                {
                    if (string.IsNullOrEmpty(word.English))
                    {
                        return key;
                    }
                    return word.English;
                }
                else
                {
                    if (string.IsNullOrEmpty(word.Japanese))
                    {
                        return key;
                    }
                    return word.Japanese;
                }
            }
        }

        // キーをそのまま返すことでエラーを明示する
        return key;
    }
    /// <summary>
    /// Same lookup over the Aisatu table.
    /// </summary>
    public string FindAisatu(string key)
    {
        // キーが空文字の場合は処理を抜ける
        if (key.Length <= 0)
        {
            return key;
        }

        Word word;
        int len = Aisatu.GetLength(0);


        for (int i = 0; i < len; i++)
        {
            word = Aisatu[i];
            // 一致する検索キーがあれば、言語に合わせて言葉を返す
            if (word.Key == key)
            {
                if (CurrentLanguage != SystemLanguage.Japanese.ToString())
                {
                    if (string.IsNullOrEmpty(word.English))
                    {
                        return key;
                    }
                    return word.English;
                }
                else
                {
                    if (string.IsNullOrEmpty(word.Japanese))
                    {
                        return key;
                    }
                    return word.Japanese;
                }
            }
        }

        // キーをそのまま返すことでエラーを明示する
        return key;
    }

    /// <summary>
    /// Same lookup over the Damage table.
    /// </summary>
    public string FindDamage(string key)
    {
        // キーが空文字の場合は処理を抜ける
        if (key.Length <= 0)
        {
            return key;
        }

        Word word;
        int len = Damage.GetLength(0);


        for (int i = 0; i < len; i++)
        {
            word = Damage[i];
            // 一致する検索キーがあれば、言語に合わせて言葉を返す
            if (word.Key == key)
            {
                if (CurrentLanguage != SystemLanguage.Japanese.ToString())
                {
                    if (string.IsNullOrEmpty(word.English))
                    {
                        return key;
                    }
                    return word.English;
                }
                else
                {
                    if (string.IsNullOrEmpty(word.Japanese))
                    {
                        return key;
                    }
                    return word.Japanese;
                }
            }
        }

        // キーをそのまま返すことでエラーを明示する
        return key;
    }
    /// <summary>
    /// Same lookup over the Die table.
    /// </summary>
    public string FindDie(string key)
    {
        // キーが空文字の場合は処理を抜ける
        if (key.Length <= 0)
        {
            return key;
        }

        Word word;
        int len = Die.GetLength(0);


        for (int i = 0; i < len; i++)
        {
            word = Die[i];
            // 一致する検索キーがあれば、言語に合わせて言葉を返す
            if (word.Key == key)
            {
                if (CurrentLanguage != SystemLanguage.Japanese.ToString())
                {
                    if (string.IsNullOrEmpty(word.English))
                    {
                        return key;
                    }
                    return word.English;
                }
                else
                {
                    if (string.IsNullOrEmpty(word.Japanese))
                    {
                        return key;
                    }
                    return word.Japanese;
                }
            }
        }

        // キーをそのまま返すことでエラーを明示する
        return key;
    }

    /// <summary>
    /// Same lookup over the EventNotice table.
    /// </summary>
    public string FindEvent(string key)
    {
        // キーが空文字の場合は処理を抜ける
        if (key.Length <= 0)
        {
            return key;
        }

        Word word;
        int len = EventNotice.GetLength(0);


        for (int i = 0; i < len; i++)
        {
            word = EventNotice[i];
            // 一致する検索キーがあれば、言語に合わせて言葉を返す
            if (word.Key == key)
            {
                if (CurrentLanguage != SystemLanguage.Japanese.ToString())
                {
                    if (string.IsNullOrEmpty(word.English))
                    {
                        return key;
                    }
                    return word.English;
                }
                else
                {
                    if (string.IsNullOrEmpty(word.Japanese))
                    {
                        return key;
                    }
                    return word.Japanese;
                }
            }
        }

        // キーをそのまま返すことでエラーを明示する
        return key;
    }

    /// <summary>
    /// Only the exact string "Japanese" selects Japanese text in the Find methods; any other string
    /// gives English. The value is saved at once, so LoadCurrentLanguage restores it on the next
    /// Awake.
    /// </summary>
    public void ChangeLanguage(string langstr)
    {
        CurrentLanguage = langstr;
        SaveCurrentLanguage();
    }

    // 現在の言語状態を保存する
    public void SaveCurrentLanguage()
    {
        // Saved under the same "CurrentLanguage" key that LoadCurrentLanguage checks and reads.
        ES2.Save(CurrentLanguage, "CurrentLanguage");
        Debug.Log("CurrentLanguage" + CurrentLanguage);
    }


    // 現在の言語状態を取得する
    public void LoadCurrentLanguage()
    {

        // When nothing has been saved under this key, the system-language value set in Awake is
        // kept.
        string currentPath = "CurrentLanguage";

        if (ES2.Exists(currentPath))
        {
            CurrentLanguage = ES2.Load<string>(currentPath);
        }

        Debug.Log("CurrentLanguage" + CurrentLanguage);
    }
}

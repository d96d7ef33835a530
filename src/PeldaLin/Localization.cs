/*
 * Loads a language configuration asset and one JSON string table for the chosen language, and
 * serves translated strings by ID. Localization.Init first loads LanguageConfig, then picks a
 * LanguageSettings from the identifier saved in PlayerPrefs, then fills the string table from that
 * language's pack file. Until Init runs, the table is empty and the current setting is null, so
 * lookups return the missing-string marker. The static GetString and CurLanguageSetting go through
 * the lazily created Localization.Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PeldaLin
{
    /// <summary>
    /// 语言设置
    /// </summary>
    [System.Serializable]
    public class LanguageSettings
    {
        /// <summary>
        /// TTF字体文件设置
        /// </summary>
        public Font font;
        /// <summary>
        /// 语言ID
        /// </summary>
        public string languageID = "";
        /// <summary>
        /// 该语言json语言包资源文件路径
        /// </summary>
        public string languageFileName = "";
        /// <summary>
        /// 语言房间名称标识符， 当前默认支持中文和英文
        /// </summary>
        public string roomLanguage = "";
        /// <summary>
        /// redmine 690 使用的语言code参数
        /// </summary>
        public string languageCodeMS = "";
        /// <summary>
        /// 系统语言特征码， 用于进行识别匹配
        /// </summary>
        public List<string> systemLanguageIdentiferMatchList = new List<string>();
    }


    /// <summary>
    /// 自动放在Resources目录下的语言配置脚本
    /// </summary>
    public class LanguageConfig : ScriptableObject
    {
        private static readonly string configFilePath = "Assets/Resources/Text/Localization/Config/LanguageConfig.asset";
        private static readonly string configFilePathForSplashLoading= "Assets/Resources/SplashLoading/Text/Config/LanguageConfig.asset";

        private static LanguageConfig _instance;

        /// <summary>
        /// Stays null until Init is called; unlike Localization.Instance, it creates nothing on
        /// demand.
        /// </summary>
        public static LanguageConfig Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// 正式游戏开始前， 需要在可立即获取语言资源的地方进行初始化
        /// </summary>
        public static void Init()
        {
            _instance = null;
            _instance = LocalizationUtils.LoadFromResource(configFilePath) as LanguageConfig;
        }

        public List<LanguageSettings> languageConfig = new List<LanguageSettings>();

        /// <summary>
        /// Clears the static reference only when this asset is the one held, so destroying some
        /// other copy leaves it set.
        /// </summary>
        void OnDestroy()
        {
            //remove value
            if (_instance == this)
            {
                _instance = null;
            }
        }


        /// <summary>
        /// 根据ID 获取相关该语言设置
        /// </summary>
        /// <param name="languageID"></param>
        /// <returns></returns>
        public LanguageSettings GetLanguageSettingById(string languageID)
        {
            // Returns the first setting with an equal ID, or null when none has it.
            foreach(LanguageSettings config in languageConfig)
            {
                if (config.languageID == languageID)
                {
                    return config;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据语言系统特征码 获取匹配的语言设置。
        /// <para>默认如果无法匹配，将使用英文</para>
        /// </summary>
        /// <param name="languageIdentifer"></param>
        /// <returns></returns>
        public LanguageSettings GetLanguageSettingByLanguageIdentifer(string languageIdentifer)
        {
            // Settings and their lists are searched in order, and the first exact, case-sensitive
            // match wins. With no match it falls back to the setting with ID "en", which is null
            // if no setting has that ID.
            foreach (LanguageSettings tmpConfig in languageConfig)
            {
                foreach(string identiferCode in tmpConfig.systemLanguageIdentiferMatchList)
                {
                    if (languageIdentifer == identiferCode)
                    {
                        return tmpConfig;
                    }
                }
            }

            return GetLanguageSettingById("en");
        }

    }

    /// <summary>
    /// 本地化管理类
    /// </summary>
    public class Localization
    {
        public static readonly string localizationPackPath = "Assets/Resources/Text/Localization/Language/";
        public static readonly string localizationPackPathForSplashLoading = "Assets/Resources/SplashLoading/Text/Language/";

        private static Localization _instance;

        public static Localization Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Localization();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 获得指定ID对应的文字
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetString(string id)
        {
            return Instance.GetStringById(id);
        }   

        /// <summary>
        /// 当前语言设置
        /// </summary>
        /// <returns></returns>
        public static LanguageSettings CurLanguageSetting()
        {
            return Instance.GetCurLanguageSetting();
        }

        /// <summary>
        /// Turns a key or value into a string, using defaultVal for null.
        /// </summary>
        private string OToS(object obj, string defaultVal = "")
        {
            if (obj == null)
            {
                return defaultVal;
            }
            return obj.ToString();
        }

        /// <summary>
        /// 执行资源底层初始化
        /// </summary>
        public void Init()
        {
            // The config must be loaded first, since the language choice below reads
            // LanguageConfig.Instance.
            LanguageConfig.Init();
                       
            _curLanguageSetting = null;

            // The saved identifier is matched against each setting's
            // systemLanguageIdentiferMatchList; when none is saved, "en" is used.
            string languageIdentifer = PlayerPrefs.GetString("Editor_languageIdentifer", "en");

            _curLanguageSetting = LanguageConfig.Instance.GetLanguageSettingByLanguageIdentifer(languageIdentifer);

            // Emptied before loading, so calling Init again swaps in the new language rather than
            // mixing tables.
            _stringData.Clear();
            // A languageFileName of "fr" gives
            // "Assets/Resources/Text/Localization/Language/fr.txt".
            string fileName = localizationPackPath + _curLanguageSetting.languageFileName+".txt";
            TextAsset ta = LocalizationUtils.LoadFromResource(fileName) as  TextAsset;
            // Any exception here, such as a null asset, a decode result that is not a Hashtable,
            // or two keys giving the same string, is only logged; entries added before it stay in
            // the table.
            try{
                Hashtable dataStore = LocalizationUtils.jsonDecode(ta.text) as Hashtable;
                foreach (object key in dataStore.Keys)
                {
                    _stringData.Add(OToS(key, string.Empty), OToS(dataStore[key], string.Empty));
                }
            } catch(System.Exception ex) {
                Debug.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// 根据ID获取 当前语言配置对应文字
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetStringById(string id)
        {
            string value = string.Empty;
            // Literal backslash-n pairs in the pack text become real line breaks.
            if (_stringData.TryGetValue(id, out value))
            {
                return value.Replace("\\n","\n");
            }
            else
            {
                // A missing ID comes back as a visible marker followed by the ID instead of
                // failing.
                return "(NO STRING!!!)" + id;
            }
        }

        /// <summary>
        /// 判断是否有对应提示
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsErrorCodeText(string id)
        {
            // Only checks whether the current language table has the ID.
            if (_stringData.ContainsKey(id))
            {
                return true;
            }

            return false;
        }
       

        /// <summary>
        /// 获取当前语言设置
        /// </summary>
        /// <returns></returns>
        public LanguageSettings GetCurLanguageSetting()
        {
            return _curLanguageSetting;
        }

        private LanguageSettings _curLanguageSetting;
        private Dictionary<string, string> _stringData = new Dictionary<string, string>();
    }
}

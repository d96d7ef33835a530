/*
 * Puts translated text on a UI Text component. Awake replaces the label with the string for
 * stringId in the current language, applies that language's font and any per-language size and
 * offset overrides, then remembers the result so Reset can restore it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PeldaLin
{
    /// <summary>
    /// Per-language override; a fontSize of 0 or less keeps the label's size.
    /// </summary>
    [System.Serializable]
    public class TextFontSettings
    {
        public string languageID = "";
        public int fontSize;
        public Vector2 offsetPos = Vector2.zero;
    }

    public class LocalizationText : MonoBehaviour
    {
        /// <summary>
        /// 是否为输入框输入。
        /// 如果没输入则不进行翻译
        /// </summary>
        public bool isInputText = false;         
      
        protected Text _label;
        string _orginLable;

        public string stringId = "";
        public List<TextFontSettings> fontSizeConfig = new List<TextFontSettings>();

        void Awake()
        {
            DoTranslation();         
            // Captured after translation, so Reset restores the translated template, whose
            // placeholders FormatLabel can then fill again.
            _orginLable = _label.text;
        }
        public void Reset()
        {
            _label.text = _orginLable;
        }
      
        public void DoTranslation()
        {
            if (_label == null)
            {
                _label = GetComponent<Text>();
            }
            if (_label != null)
            {
                if (!isInputText)
                {
                    _label.text = Localization.GetString(stringId);
                }                   
                if (Localization.CurLanguageSetting() != null)
                {
                    _label.font = Localization.CurLanguageSetting().font;
                }
            }

            //便用字体配置
            if (fontSizeConfig.Count > 0)
            {              
                // The offset is added to the current position, so every call of DoTranslation
                // shifts the label again.
                foreach (TextFontSettings tmpConfig in fontSizeConfig)
                {
                    //跟随当前语言使用不同的配置
                    if (Localization.CurLanguageSetting().languageID == tmpConfig.languageID)
                    {                       
                        //更改文字大小
                        if (tmpConfig.fontSize > 0)
                        {
                            _label.fontSize = tmpConfig.fontSize;
                        }
                      
                        //更改文字位置
                        _label.rectTransform.anchoredPosition = _label.rectTransform.anchoredPosition + tmpConfig.offsetPos;                    
                    }
                }
            }
        }

        /// <summary>
        /// Fills placeholders in the current text; after one call they are gone, so call Reset
        /// first to format again.
        /// </summary>
        public void FormatLabel(params object[] str)
        {            
            _label.text = string.Format(_label.text, str);
        }
    }

}

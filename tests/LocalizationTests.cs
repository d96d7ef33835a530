/*
 * Checks the localization layer through scenes built by SceneTest. The language written into the
 * player prefs file decides the title's text, font size, font and position. Labels made by Label
 * look up, format and reset their strings. A JSON decoder turns text into Hashtables, ArrayLists
 * and plain values. Dispose deletes the prefs file, so a language written in one test is gone
 * before the next test builds its scene.
 */
using System.Collections;
using System.IO;
using PeldaLin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : SceneTest
{
    /// <summary>
    /// The tests write this file as key=value lines before BuildScene, so the scene that follows
    /// starts in that language.
    /// </summary>
    static readonly string prefs = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

    static Text Title => GameObject.Find("Title").GetComponent<Text>();

    /// <summary>
    /// Builds the object inactive and activates it only after the text, stringId and isInputText
    /// are set, so the component sees them when it is enabled; callers read the resulting text as
    /// soon as this returns.
    /// </summary>
    static LocalizationText Label(string id, bool input = false, string text = "")
    {
        var go = new GameObject("label");
        go.SetActive(false);
        go.AddComponent<Text>().text = text;
        var label = go.AddComponent<LocalizationText>();
        label.stringId = id;
        label.isInputText = input;
        go.SetActive(true);
        return label;
    }

    /// <summary>
    /// The prefs file is deleted before the base reset, so a later test's first BuildScene finds no
    /// language set.
    /// </summary>
    public override void Dispose()
    {
        File.Delete(prefs);
        base.Dispose();
    }

    [Fact]
    public void TheTitleIsInTheLanguageThatThePrefsName()
    {
        BuildScene();
        // With no prefs file the title is the English text at size 14 in Arial.
        Assert.Equal(("Face Avatar", 14, "Arial"), (Title.text, Title.fontSize, Title.font.name));

        // The player is reset before the next language is written, so each BuildScene starts from
        // an empty scene with the new prefs.
        Player.Reset();
        File.WriteAllText(prefs, "Editor_languageIdentifer=zh-CN\n");
        BuildScene();
        Assert.Equal(("表情头像", 40, "NotoSansSC", "(0.0, -20.0)"), (Title.text, Title.fontSize, Title.font.name, Title.rectTransform.anchoredPosition.ToString()));
        // The identifier zh-CN maps to the room language "cn", not to the identifier itself.
        Assert.Equal("cn", Localization.CurLanguageSetting().roomLanguage);

        Player.Reset();
        // "fr" has no language setting (GetLanguageSettingById("fr") is null below), so the title
        // and the language fall back to English.
        File.WriteAllText(prefs, "Editor_languageIdentifer=fr\n");
        BuildScene();
        Assert.Equal("Face Avatar", Title.text);
        Assert.Equal("en", Localization.CurLanguageSetting().languageID);
    }

    [Fact]
    public void LabelsTranslateFormatAndReset()
    {
        Localization.Instance.Init();

        // An id with no string shows the "(NO STRING!!!)" prefix followed by the id.
        Assert.Equal("(NO STRING!!!)nothing", Label("nothing").GetComponent<Text>().text);
        Assert.Equal("Pick a character\nand make a face", Label("hint").GetComponent<Text>().text);
        // An input label keeps the text it already had instead of taking the translation of
        // "hint".
        Assert.Equal("typed", Label("hint", input: true, text: "typed").GetComponent<Text>().text);

        var welcome = Label("welcome");
        welcome.FormatLabel("Mei");
        Assert.Equal("Hello, Mei!", welcome.GetComponent<Text>().text);
        // After Reset, FormatLabel formats the template again and not the already formatted text,
        // so the result is "Hello, Panda!" and not a mix of both names.
        welcome.Reset();
        welcome.FormatLabel("Panda");
        Assert.Equal("Hello, Panda!", welcome.GetComponent<Text>().text);

        // Only ids present in the table count: "start" is found and an unknown id is not.
        Assert.True(Localization.Instance.ContainsErrorCodeText("start"));
        Assert.False(Localization.Instance.ContainsErrorCodeText("nothing"));
        // Settings are looked up by short id: "zh" carries the code "zh-CN", and an unlisted id
        // gives null.
        Assert.Equal("zh-CN", LanguageConfig.Instance.GetLanguageSettingById("zh").languageCodeMS);
        Assert.Null(LanguageConfig.Instance.GetLanguageSettingById("fr"));
    }

    [Fact]
    public void JsonDecodeGivesTablesListsAndPlainValues()
    {
        // One object holds each JSON kind: a string, a small integer, a number beyond int range, a
        // fraction, a bool, null, and an array that mixes numbers, strings and a nested object.
        var decoded = (Hashtable)LocalizationUtils.jsonDecode("{\"s\":\"a\",\"i\":3,\"l\":5000000000,\"d\":1.5,\"b\":true,\"n\":null,\"a\":[1,\"x\",{\"k\":false}]}");

        // Integers come back as int when they fit and as long when they do not (5000000000 exceeds
        // 2147483647); fractions come back as double.
        Assert.Equal(("a", 3, 5000000000L, 1.5, true), ((string)decoded["s"], (int)decoded["i"], (long)decoded["l"], (double)decoded["d"], (bool)decoded["b"]));
        // A null value keeps its key, mapped to null, rather than being dropped.
        Assert.True(decoded.ContainsKey("n") && decoded["n"] == null);
        var list = (ArrayList)decoded["a"];
        Assert.Equal(new object[] { 1, "x" }, list.GetRange(0, 2).ToArray());
        Assert.Equal(false, ((Hashtable)list[2])["k"]);
    }
}

// Stand-in for the localization package's LanguageManager: reads the language data file shipped
// with the game (Language.txt beside the program, one "key text" pair a line) and returns the text
// of a key.
using System;
using System.Collections.Generic;
using System.IO;

public class LanguageManager
{
    static LanguageManager instance;
    readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    public static LanguageManager Instance => instance ??= new LanguageManager(Path.Combine(AppContext.BaseDirectory, "Language.txt"));

    LanguageManager(string file)
    {
        foreach (string line in File.ReadAllLines(file))
        {
            int space = line.IndexOf(' ');
            if (space > 0) texts[line.Substring(0, space)] = line.Substring(space + 1);
        }
    }

    /// <summary>The text of the key, or the key itself when the file has none.</summary>
    public string GetTextValue(string key) => texts.TryGetValue(key, out string text) ? text : key;
}
